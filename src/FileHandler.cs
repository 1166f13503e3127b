using UnityEngine;
using System.IO;

/// <summary>
/// ファイル操作
/// Keeps the folder where the map tiles are cached: created at boot, emptied by the title's cache
/// clear.
/// </summary>
public static class FileHandler
{

	/// <summary>マップキャッシュのフォルダ</summary>
	private static string goMapCachePath
	{
		get { return Path.Combine(Application.persistentDataPath, "GoMapCache"); }
	}

	/// <summary>マップキャッシュのフォルダを作成</summary>
	public static void CreateGoMapCacheDirectory()
	{
		Directory.CreateDirectory(goMapCachePath);
	}

	/// <summary>マップキャッシュを削除 ※フォルダは作り直す</summary>
	public static void ClearGoMapCache()
	{
		if (Directory.Exists(goMapCachePath))
		{
			Directory.Delete(goMapCachePath, true);
		}
		CreateGoMapCacheDirectory();
	}
}
