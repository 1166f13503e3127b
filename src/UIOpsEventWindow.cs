/*
 * Builds the event confirm window. Setup records the event id, fills each serialized item slot
 * with an owned/needed count, and starts coroutines that load the banner and the item icons into
 * their roots. Each running enumerator is kept in a field and nulls itself when done, so OnEnable
 * can restart loads cut off by deactivation. Opening turns off camera and touch control through
 * OpsManager and TouchManager, and the closed callback turns them back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using calvonor;

public class UIOpsEventWindow : ConfirmWindowBase
{
	[Serializable]
	public class EventItemInfo
	{
		public MatsuType matsuType;
		public Text numText;
		public Transform iconRoot;

		public ResourceLoadOperation iconLoadOperation = null;
		public IEnumerator coIconLoad = null;
	}

	[SerializeField, Tooltip("イベントバナールート")]
	private Transform m_BannerRoot;
	[SerializeField, Tooltip("イベントアイテム情報リスト")]
	private List<EventItemInfo> m_EventItemInfoList;

	private ResourceLoadOperation m_BannerLoadOperation = null;
	private IEnumerator coLoadBanner = null;
	private IEnumerator coLoadItemIcon = null;
	private int m_EventId = -1;
	/// <summary>
	/// Icon ids indexed by MatsuType value minus one, with 0 meaning there is no icon to load.
	/// </summary>
	private int[] m_LoadItemIconIDList = new int[] { };

	public int eventId { get { return m_EventId; } }

	public void Setup(int eventId)
	{
		openSeId = SeId.SYS_GAME_START;

		m_EventId = eventId;
		SetEventItamInfo();

		coLoadBanner = CoLoadBanner();
		StartCoroutine(coLoadBanner);
	}

	private IEnumerator CoLoadBanner()
	{
		// An operation kept from an interrupted run is awaited again instead of being requested a
		// second time.
		if (m_BannerLoadOperation == null)
		{
			m_BannerLoadOperation = ResourceUtility.LoadEventBannerPrefab(m_EventId, true);
		}
		yield return m_BannerLoadOperation;
		GameObject prefab = m_BannerLoadOperation.GetAsset<GameObject>();

		if (prefab != null)
		{
			Instantiate(prefab, m_BannerRoot, false);
		}
		coLoadBanner = null;
	}

	private void SetEventItamInfo()
	{
		List<EventItemData> eventItemList = Singleton<MasterDataManager>.instance.GetEventItemListFromEventId(m_EventId);
		List<OwnEventItemData> ownEventItemList = Singleton<GameDataManager>.instance.GetOwnEventItemList();

		// Resize keeps the leading values, so clearing first makes every slot start at 0.
		Array.Clear(m_LoadItemIconIDList, 0, m_LoadItemIconIDList.Length);
		Array.Resize(ref m_LoadItemIconIDList, m_EventItemInfoList.Count);

		foreach (var info in m_EventItemInfoList)
		{
			int type = (int)info.matsuType;
			int num = 0;
			string text = string.Empty;

			EventItemData eventItemData = eventItemList.Find(x => x.matsu_type == type);
			if (eventItemData != null)
			{
				ItemData itemData = Singleton<MasterDataManager>.instance.GetItemData(ItemType.Event, eventItemData.id);
				if (itemData != null)
				{
					OwnEventItemData ownEventItemData = ownEventItemList.Find(x => x.item_id == itemData.id);
					if (ownEventItemData != null)
					{
						num = ownEventItemData.num;
					}
					// Slots are indexed by type minus one, so this expects MatsuType values to
					// start at 1; type 2 writes slot 1.
					m_LoadItemIconIDList[type - 1] = itemData.icon_id;
				}
				else
				{
					m_LoadItemIconIDList[type - 1] = 0;
				}

				// Holding 3 of 5 needed shows "3/5"; a type the event has no item for shows "0/0".
				text = string.Format("{0}/{1}", num, eventItemData.need_num);
			}
			else
			{
				text = string.Format("{0}/{1}", 0, 0);
				m_LoadItemIconIDList[type - 1] = 0;
			}

			info.numText.text = text;
		}

		for (int i = 0; i < m_EventItemInfoList.Count; i++)
		{
			m_EventItemInfoList[i].coIconLoad = CoLoadItemIcon(i);
			StartCoroutine(m_EventItemInfoList[i].coIconLoad);
		}
	}

	private IEnumerator CoLoadItemIcon(int index)
	{
		EventItemInfo info = m_EventItemInfoList[index];

		// A zero id ends the coroutine with coIconLoad still set, so OnEnable restarts it and it
		// ends again.
		if (m_LoadItemIconIDList[(int)info.matsuType - 1] == 0)
		{
			yield break;
		}

		if (info.iconLoadOperation == null)
		{
			info.iconLoadOperation = ResourceUtility.LoadItemIcon(m_LoadItemIconIDList[(int)info.matsuType - 1]);
		}
		yield return info.iconLoadOperation;

		GameObject prefab = info.iconLoadOperation.GetAsset<GameObject>();
		if (prefab != null)
		{
			Instantiate(prefab, info.iconRoot, false);
		}

		info.coIconLoad = null;
	}

	private void OnEnable()
	{
		// Each enumerator clears itself when done, so only loads that have not finished are
		// started again.
		if (coLoadBanner != null)
		{
			// Unity stops a GameObject's coroutines when it is deactivated, so unfinished loads
			// need a fresh enumerator here; if this runs before Setup, every field is still null
			// and nothing starts.
			coLoadBanner = CoLoadBanner();
			StartCoroutine(coLoadBanner);
		}

		foreach (var info in m_EventItemInfoList)
		{
			if (info.coIconLoad != null)
			{
				info.coIconLoad = CoLoadItemIcon(m_EventItemInfoList.IndexOf(info));
				StartCoroutine(info.coIconLoad);
			}
		}
	}

	private void OnDestroy()
	{
		if (m_BannerLoadOperation != null)
		{
			ResourceUtility.UnloadEventBannerPrefab(m_EventId, true);
		}

		// Unloads icons only for slots whose load was started, looking up ids by slot position.
		for (int i = 0; i < m_EventItemInfoList.Count; ++i)
		{
			if (m_EventItemInfoList[i].iconLoadOperation != null)
			{
				ResourceUtility.UnloadItemIcon(m_LoadItemIconIDList[i]);
			}
		}
	}

	public override void Open()
	{
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = false;
		TouchManager.instance.isEnabledTouch = false;

		// Assigned on every open, so each close restores camera and touch control.
		onClosed = OnClosed;

		base.Open();
	}

	private void OnClosed()
	{
		SingletonMono<OpsManager>.instance.isEnabledOperateCamera = true;
		TouchManager.instance.isEnabledTouch = true;
	}

	public override void OnOk()
	{
		base.OnOk();
		Close();
	}

	public void OnTapBanner()
	{
		SingletonMono<AudioManager>.instance.PlaySe(SeId.SYS_DECIDE, false);

		SingletonMono<WebviewManager>.instance.Open(CommonDefaines.EVENT_URL);
	}
}
