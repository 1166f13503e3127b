// Stands in for Unity's UnityEngine.RenderTexture: a size; nothing is drawn into it.
namespace UnityEngine
{
	/// <summary>A texture a camera renders into.</summary>
	public class RenderTexture : Texture
	{
		/// <summary>The render target ReadPixels reads from (null: the screen).</summary>
		public static RenderTexture active { get; set; }

		/// <summary>A render texture of the size.</summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Frees the GPU memory: nothing to free.</summary>
		public void Release()
		{
		}
	}
}
