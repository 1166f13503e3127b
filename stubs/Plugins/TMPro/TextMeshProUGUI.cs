// Stands in for TextMesh Pro's TextMeshProUGUI (a UI text label): holds its string, draws nothing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// A TextMesh Pro UI label.
	/// </summary>
	public class TextMeshProUGUI : MaskableGraphic
	{
		[SerializeField]
		private string m_Text = "";

		/// <summary>
		/// The string shown.
		/// </summary>
		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}
}
