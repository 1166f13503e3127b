/*
 * Loads a picture prefab by name through ResourceUtility and instantiates it as a child once the
 * load operation finishes. The name comes either from the inspector, used by Start, or from Load.
 * A coroutine waits on the operation, and OnEnable restarts it if it had not finished. OnDestroy
 * releases the reference the load took.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 画像ローダー.
/// </summary>
public class PictureLoader : MonoBehaviour
{
	[Tooltip("画像名")]
	[SerializeField]
	string m_PictureName;

	ResourceLoadOperation m_ResourceLoadOperation;
	IEnumerator m_CoLoad;
	GameObject m_Object;

	public bool isLoaded
	{
		get { return m_Object != null; }
	}

	public void Start()
	{
		LoadInner();
	}

	public void Load(string pictureName)
	{
		// Load is ignored once a name is set, so one component loads at most one picture.
		if (!string.IsNullOrEmpty(m_PictureName))
		{
			return;
		}

		m_PictureName = pictureName;
		LoadInner();
	}

	void LoadInner()
	{
		if (string.IsNullOrEmpty(m_PictureName))
		{
			return;
		}

		if (m_ResourceLoadOperation != null)
		{
			return;
		}

		m_CoLoad = CoLoad();
		if (gameObject.activeSelf)
		{
			StartCoroutine(m_CoLoad);
		}
	}

	IEnumerator CoLoad()
	{
		// Reusing an existing operation avoids taking a second reference count in ResourceManager.
		if (m_ResourceLoadOperation == null)
		{
			m_ResourceLoadOperation = ResourceUtility.LoadPicturePrefab(m_PictureName);
		}
		yield return m_ResourceLoadOperation;

		var prefab = m_ResourceLoadOperation.GetAsset<GameObject>();
		if (prefab != null)
		{
			m_Object = Instantiate(prefab, transform, false);
		}

		m_CoLoad = null;
	}

	void OnEnable()
	{
		// m_CoLoad becomes null only after completion, so a non-null value means the load was
		// never started or was cut off by deactivation.
		if (m_CoLoad != null)
		{
			m_CoLoad = CoLoad();
			StartCoroutine(m_CoLoad);
		}
	}

	void OnDestroy()
	{
		if (m_ResourceLoadOperation != null)
		{
			ResourceUtility.UnloadPicturePrefab(m_PictureName);
			m_ResourceLoadOperation = null;
		}
	}
}
