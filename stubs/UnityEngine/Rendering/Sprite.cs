// Stands in for Unity's UnityEngine.Sprite.
namespace UnityEngine
{
	/// <summary>A part of a texture shown by an Image or SpriteRenderer.</summary>
	public class Sprite : Object
	{
		/// <summary>A blank sprite (a placeholder asset).</summary>
		internal Sprite()
		{
		}

		/// <summary>The texture.</summary>
		public Texture2D texture { get; private set; }

		/// <summary>The part of the texture, in pixels.</summary>
		public Rect rect { get; private set; }

		/// <summary>A sprite over part of a texture.</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}
}
