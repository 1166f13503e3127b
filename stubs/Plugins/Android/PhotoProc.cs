// Stands in for the game's native Android photo plug-in (the Java class PhotoProc of its plug-in package,
// called through AndroidJavaClass): the app's folders are folders of this machine under
// Application.persistentDataPath, and the gallery scan records the file it is given.
using System.IO;
using UnityEngine;

namespace AndroidPlugins
{
	/// <summary>
	/// The phone's folders and gallery.
	/// </summary>
	public static class PhotoProc
	{
		/// <summary>
		/// The file the gallery scanned last, or null.
		/// </summary>
		public static string scannedFile { get; private set; }

		/// <summary>
		/// The app's files folder (Context.getFilesDir).
		/// </summary>
		public static string GetFilesDir()
		{
			return Folder("files");
		}

		/// <summary>
		/// The app's cache folder (Context.getCacheDir).
		/// </summary>
		public static string GetCacheDir()
		{
			return Folder("cache");
		}

		/// <summary>
		/// The shared storage's root, where photos are saved (Environment.getExternalStorageDirectory).
		/// </summary>
		public static string GetExtPath()
		{
			return Folder("sdcard");
		}

		/// <summary>
		/// Adds the file to the gallery: records it.
		/// </summary>
		public static void ScanFile(string path)
		{
			scannedFile = path;
			Debug.Log("PhotoProc.ScanFile: " + path);
		}

		static string Folder(string leaf)
		{
			return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, leaf)).FullName;
		}
	}
}
