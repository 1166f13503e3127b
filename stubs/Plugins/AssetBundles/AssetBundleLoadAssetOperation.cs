// Stands in for the AssetBundleManager's asset load operation: finished from the start, holding a
// blank placeholder of the type asked (the engine stand-in's Resources.Load makes one for any name).
using System;
using UnityEngine;

namespace AssetBundles
{
	/// <summary>
	/// A finished asset load.
	/// </summary>
	public class AssetBundleLoadAssetOperation
	{
		private readonly UnityEngine.Object m_Asset;

		internal AssetBundleLoadAssetOperation(string assetName, Type type)
		{
			m_Asset = Resources.Load(assetName, type);
		}

		/// <summary>
		/// The asset, as T.
		/// </summary>
		public T GetAsset<T>() where T : UnityEngine.Object
		{
			return m_Asset as T;
		}

		/// <summary>
		/// Always true.
		/// </summary>
		public bool IsDone()
		{
			return true;
		}
	}
}
