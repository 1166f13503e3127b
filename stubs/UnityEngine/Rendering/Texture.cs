// Stands in for Unity's UnityEngine.Texture: a size only.
namespace UnityEngine
{
	/// <summary>Base of the textures.</summary>
	public class Texture : Object
	{
		/// <summary>Width in pixels.</summary>
		public virtual int width { get; set; }

		/// <summary>Height in pixels.</summary>
		public virtual int height { get; set; }
	}
}
