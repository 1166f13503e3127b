/*
 * Reference-counted cache of load operations, keyed by folder path plus asset name. LoadAssetAsync
 * hands back the cached operation, or creates one and queues it. The operation reads from asset
 * bundles when the folder ends in "-bundle" and from Resources otherwise. RemoveAsset counts a
 * reference down and unloads the asset at zero. Update polls the queued operations and drops each
 * one once it reports it needs no further polling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using calvonor;
using AssetBundles;

/// <summary>
/// リソースマネージャー.
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
	/// <summary>
	/// アセットバンドルのサフィックス.
	/// </summary>
	public static readonly string ASSET_BUNDLE_SUFFIX = "-bundle";

	/// <summary>
	/// リソースデータのテーブル.
	/// </summary>
	Dictionary<string, ResourceData> m_ResourceDataTable = new Dictionary<string, ResourceData>();

	/// <summary>
	/// 読み込み中のオペレーション.
	/// </summary>
	static List<ResourceLoadOperation> m_InProgressOperations = new List<ResourceLoadOperation>();

	/// <summary>
	/// アセット読み込み.
	/// </summary>
	/// <param name="resourcePath">リソースフォルダパス、アセットバンドルならaaフォルダパス</param>
	/// <param name="assetName">アセット名</param>
	/// <param name="type">型</param>
	/// <returns>ローディングオペレーション</returns>
	public ResourceLoadOperation LoadAssetAsync(string resourcePath, string assetName, Type type)
	{
		// The key holds no type, so loads of the same path and name with different types share one
		// entry.
		string fullName = Path.Combine(resourcePath, assetName);

		// データがまだ無ければローディングオペレーションを開始する.
		ResourceData data = null;
		if (!m_ResourceDataTable.TryGetValue(fullName, out data))
		{
			ResourceLoadOperation operation = null;

			if (resourcePath.EndsWith(ASSET_BUNDLE_SUFFIX))
			{
				operation = new ResourceLoadFromAssetBundleOperation(resourcePath, assetName, type);
			}
			else
			{
				operation = new ResourceLoadFromPackageOperation(resourcePath, assetName, type);
			}
			m_InProgressOperations.Add(operation);

			data = new ResourceData(operation);
			m_ResourceDataTable.Add(fullName, data);
		}
		else
		{
			// Each repeated load adds one to a count that starts at 1, so every load needs a
			// matching RemoveAsset.
			data.m_ReferencedCount += 1;
		}

		return data.m_LoadOperation;
	}

	/// <summary>
	/// アセット破棄.
	/// </summary>
	/// <param name="resourcePath">リソースフォルダパス、アセットバンドルならaaフォルダパス</param>
	/// <param name="assetName">アセット名</param>
	public void RemoveAsset(string resourcePath, string assetName)
	{
		string fullName = Path.Combine(resourcePath, assetName);

		// 参照があるなら参照カウントを減らす.
		ResourceData data = null;
		if (m_ResourceDataTable.TryGetValue(fullName, out data))
		{
			// Example: loaded twice gives a count of 2, and the second removal reaches 0 and
			// unloads. An unknown key is ignored.
			if ((--data.m_ReferencedCount) <= 0)
			{
				// 参照が無くなったので破棄する.
				data.m_LoadOperation.Unload();
				m_ResourceDataTable.Remove(fullName);
			}
		}
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		// The index advances only when an item is kept, because RemoveAt shifts the next operation
		// into slot i.
		for (int i = 0; i < m_InProgressOperations.Count;)
		{
			if (!m_InProgressOperations[i].Update())
			{
				m_InProgressOperations.RemoveAt(i);
			}
			else
			{
				++i;
			}
		}
	}

	/// <summary>
	/// Pairs one shared load operation with the number of outstanding loads that hold it.
	/// </summary>
	public class ResourceData
	{
		public ResourceLoadOperation m_LoadOperation;
		public int m_ReferencedCount;

		public ResourceData(ResourceLoadOperation loadOperation)
		{
			m_LoadOperation = loadOperation;
			m_ReferencedCount = 1;
		}
	}
}
