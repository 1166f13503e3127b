// Stands in for Unity's UnityEngine.Application: paths, platform, version, frame rate, quit.
using System;
using System.IO;

namespace UnityEngine
{
	/// <summary>Facts about the running player.</summary>
	public static class Application
	{
		static string s_PersistentDataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
		static string s_TemporaryCachePath = Environment.GetEnvironmentVariable("UNITY_TEMPORARY_CACHE_PATH");
		internal static bool s_Quit;

		/// <summary>Folder for saved data (env UNITY_PERSISTENT_DATA_PATH, or set it; made on first use).</summary>
		public static string persistentDataPath
		{
			get { return Folder(ref s_PersistentDataPath, "persistent"); }
			set { s_PersistentDataPath = value; }
		}

		/// <summary>Folder for cached data (env UNITY_TEMPORARY_CACHE_PATH, or set it; made on first use).</summary>
		public static string temporaryCachePath
		{
			get { return Folder(ref s_TemporaryCachePath, "cache"); }
			set { s_TemporaryCachePath = value; }
		}

		static string Folder(ref string path, string leaf)
		{
			if (string.IsNullOrEmpty(path))
			{
				path = Path.Combine(Path.GetTempPath(), "unity-standin", leaf);
			}
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>StreamingAssets beside the program.</summary>
		public static string streamingAssetsPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
		}

		/// <summary>Frames per second the Host paces to (none when &lt;= 0).</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>LinuxPlayer, unless set (the start, Player/Program.cs, plays Android).</summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		/// <summary>True when the platform is a phone (Android or iPhone).</summary>
		public static bool isMobilePlatform
		{
			get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; }
		}

		/// <summary>False.</summary>
		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>The player version, "1.0.0".</summary>
		public static string version
		{
			get { return "1.0.0"; }
		}

		/// <summary>The application identifier.</summary>
		public static string bundleIdentifier
		{
			get { return "com.Company.ProductName"; }
		}

		/// <summary>Reachable through the local network.</summary>
		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		/// <summary>Logs the URL; nothing is opened.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>Ends Host.Run after the current frame.</summary>
		public static void Quit()
		{
			s_Quit = true;
		}
	}
}
