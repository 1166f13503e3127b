// Stands in for Unity's UnityEngine.UI.Image: holds its sprite.
namespace UnityEngine.UI
{
	/// <summary>A sprite image.</summary>
	public class Image : MaskableGraphic
	{
		[SerializeField]
		private Sprite m_Sprite;

		/// <summary>The sprite shown.</summary>
		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}
}
