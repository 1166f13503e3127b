// Stands in for Unity's UnityEngine.UI.RawImage: holds its texture.
namespace UnityEngine.UI
{
	/// <summary>A texture image.</summary>
	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;

		/// <summary>The texture shown.</summary>
		public Texture texture
		{
			get { return m_Texture; }
			set { m_Texture = value; }
		}
	}
}
