// Stands in for the SocialConnector plug-in (native share sheet): nothing is shown; what is shared
// is recorded.
namespace SocialConnector
{
	/// <summary>
	/// Records the last share instead of opening the native share sheet.
	/// </summary>
	public static class SocialConnector
	{
		/// <summary>
		/// Text of the last share, or null when nothing was shared.
		/// </summary>
		public static string sharedText { get; private set; }

		/// <summary>
		/// URL of the last share.
		/// </summary>
		public static string sharedUrl { get; private set; }

		/// <summary>
		/// Image file path of the last share.
		/// </summary>
		public static string sharedImagePath { get; private set; }

		/// <summary>
		/// Records the text, URL and image path given.
		/// </summary>
		public static void Share(string text, string url, string textureUrl)
		{
			sharedText = text;
			sharedUrl = url;
			sharedImagePath = textureUrl;
		}
	}
}
