/*
 * Loads an event's banner prefab into m_BannerRoot and reveals the button only once a prefab has
 * loaded; Awake hides it first. A click passes the stored event id to onClickBanner if one is set,
 * and OnDestroy unloads the banner when a load was started.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIEventBanner : MonoBehaviour
{
	[SerializeField, Tooltip("バナーボタン")]
	private Button m_BannerButton;
	[SerializeField, Tooltip("バナールート")]
	private Transform m_BannerRoot;

	private ResourceLoadOperation m_BannerLoadOperation;
	/// <summary>
	/// Stays -1 until Setup stores an id.
	/// </summary>
	private int m_EventId = -1;

	public Action<int> onClickBanner;

	public void Awake()
	{
		m_BannerButton.gameObject.SetActive(false);
	}

	public void Setup(int eventId)
	{
		m_EventId = eventId;
		StartCoroutine(CoLoadBanner());
	}

	public void OnClickBanner()
	{
		if(onClickBanner != null)
		{
			onClickBanner(m_EventId);
		}
	}



	private IEnumerator CoLoadBanner()
	{
		m_BannerLoadOperation = ResourceUtility.LoadEventBannerPrefab(m_EventId, false);
		yield return m_BannerLoadOperation;
		GameObject prefab = m_BannerLoadOperation.GetAsset<GameObject>();

		if (prefab != null)
		{
			m_BannerButton.gameObject.SetActive(true);
			Instantiate(prefab, m_BannerRoot, false);
		}
	}

	private void OnDestroy()
	{

		if (m_BannerLoadOperation != null)
		{
			ResourceUtility.UnloadEventBannerPrefab(m_EventId, false);
		}
	}
}
