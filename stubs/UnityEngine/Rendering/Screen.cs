// Stands in for Unity's UnityEngine.Screen: a size that a test or the start may set.
namespace UnityEngine
{
	/// <summary>The screen.</summary>
	public static class Screen
	{
		/// <summary>Width in pixels (settable here; default 1920).</summary>
		public static int width { get; set; } = 1920;

		/// <summary>Height in pixels (settable here; default 1080).</summary>
		public static int height { get; set; } = 1080;
	}
}
