// Stands in for Unity's UnityEngine.UI.Text: holds its string.
namespace UnityEngine.UI
{
	/// <summary>A text label.</summary>
	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = "";

		/// <summary>The string shown.</summary>
		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
