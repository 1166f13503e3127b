/*
 * Wraps an asynchronous asset load as an IEnumerator, so a coroutine can `yield return` it until
 * IsDone is true. The Resources-folder variant starts its request in the constructor and needs no
 * polling. The asset-bundle variant waits until AssetBundleManager reports its manifest loaded,
 * and only then starts the load. Update returns true while an operation still needs to be polled.
 */
using System;
using System.Collections;
using UnityEngine;
using calvonor;
using AssetBundles;

/// <summary>
/// ローディングオペレーション.
/// </summary>
public abstract class ResourceLoadOperation : IEnumerator
{
	public abstract T GetAsset<T>() where T : UnityEngine.Object;
	public abstract bool Update();
	public abstract bool IsDone();
	public abstract void Unload();

	public object Current
	{
		get
		{
			return null;
		}
	}

	public bool MoveNext()
	{
		// A coroutine yielding this object keeps waiting for as long as this returns true.
		return !IsDone();
	}

	public void Reset()
	{
	}

	public string resourcePath { get; protected set; }
	public string assetName { get; protected set; }
	public Type type { get; protected set; }
}

public class ResourceLoadFromPackageOperation : ResourceLoadOperation
{
	protected ResourceRequest m_Request;

	public ResourceLoadFromPackageOperation(string resourcePath, string assetName, Type type)
	{
		this.resourcePath = resourcePath;
		this.assetName = assetName;
		this.type = type;

		// Joins the folder and asset name with "/" unless the folder is empty. For example,
		// "Tutorial" and "Tutorial3" give "Tutorial/Tutorial3".
		m_Request = Resources.LoadAsync(resourcePath.Length > 0 ? resourcePath + "/" + assetName : assetName, type);
	}

	public override T GetAsset<T>()
	{
		if (m_Request != null && m_Request.isDone)
		{
			return m_Request.asset as T;
		}
		return null;
	}

	public override bool Update()
	{
		// The request started in the constructor, so there is nothing to poll and the operation
		// can leave the in-progress list at once.
		return false;
	}

	public override bool IsDone()
	{
		return m_Request != null && m_Request.isDone;
	}

	public override void Unload()
	{
	}
}

public class ResourceLoadFromAssetBundleOperation : ResourceLoadOperation
{
	protected AssetBundleLoadAssetOperation m_Operation;

	public ResourceLoadFromAssetBundleOperation(string resourcePath, string assetName, Type type)
	{
		this.resourcePath = resourcePath;
		this.assetName = assetName;
		this.type = type;
	}

	public override T GetAsset<T>()
	{
		if (m_Operation != null && m_Operation.IsDone())
		{
			return m_Operation.GetAsset<T>();
		}
		return null;
	}

	public override bool Update()
	{
		if (!Singleton<AssetBundleManager>.instance.isAssetBundleManifestLoaded)
		{
			// Returning true keeps this operation polled until the manifest exists. Until then
			// IsDone stays false.
			return true;
		}

		m_Operation = Singleton<AssetBundleManager>.instance.LoadAssetAsync(resourcePath, assetName, type);
		return false;
	}

	public override bool IsDone()
	{
		return m_Operation != null && m_Operation.IsDone();
	}

	public override void Unload()
	{
		// Only unloads the bundle if the load was started.
		if (m_Operation != null)
		{
			Singleton<AssetBundleManager>.instance.UnloadAssetBundle(resourcePath);
		}
	}
}
