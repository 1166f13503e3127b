// Stands in for Unity's UnityEngine.TextureFormat (the formats named; pixels are kept as Color32 whatever the format).
namespace UnityEngine
{
	/// <summary>Pixel format of a texture.</summary>
	public enum TextureFormat
	{
		/// <summary>Alpha only.</summary>
		Alpha8 = 1,
		/// <summary>8-bit ARGB.</summary>
		ARGB32 = 5,
		/// <summary>8-bit RGB.</summary>
		RGB24 = 3,
		/// <summary>8-bit RGBA.</summary>
		RGBA32 = 4
	}
}
