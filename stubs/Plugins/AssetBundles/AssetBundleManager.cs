// Stands in for the AssetBundleManager (asset bundles downloaded from the asset server): nothing
// is downloaded; every asset asked for is at once a blank placeholder of the type asked (the art
// is missing).
using System;

namespace AssetBundles
{
	/// <summary>
	/// Hands out assets by bundle and name.
	/// </summary>
	public class AssetBundleManager
	{
		/// <summary>
		/// The bundle server URL last set (nothing is fetched from it).
		/// </summary>
		public string sourceAssetBundleURL { get; private set; }

		/// <summary>
		/// Always true: there is no manifest to wait for.
		/// </summary>
		public bool isAssetBundleManifestLoaded
		{
			get { return true; }
		}

		/// <summary>
		/// Records the bundle server URL.
		/// </summary>
		public void SetSourceAssetBundleURL(string url)
		{
			sourceAssetBundleURL = url;
		}

		/// <summary>
		/// Nothing is in progress, so there is nothing to advance.
		/// </summary>
		public void Update()
		{
		}

		/// <summary>
		/// A finished load of a blank placeholder of the type asked.
		/// </summary>
		public AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
		{
			return new AssetBundleLoadAssetOperation(assetName, type);
		}

		/// <summary>
		/// Nothing was loaded, so nothing is unloaded.
		/// </summary>
		public void UnloadAssetBundle(string assetBundleName)
		{
		}
	}
}
