using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using calvonor;

/// <summary>
/// マツ一覧のアイコン管理
/// Creates one icon per valid character in the scroll view, orders them by the sort type and
/// reports when every icon's image has loaded.
/// </summary>
public class IconManager : MonoBehaviour
{

	/// <summary>スクロールビュー</summary>
	[SerializeField, Tooltip("スクロールビュー")]
	private ScrollRect m_ScrollRect;

	/// <summary>アイコンプレハブ</summary>
	[SerializeField, Tooltip("アイコンプレハブ")]
	private CharaIcon m_CharaIconPrefab;

	/// <summary>未入手キャラの影マテリアル</summary>
	[SerializeField, Tooltip("影マテリアル")]
	private Material m_ShadowMaterial;

	/// <summary>拠点から来た時のヘッダー背景</summary>
	[SerializeField, Tooltip("拠点ヘッダー背景")]
	private GameObject m_HeaderBgBase;

	/// <summary>派遣から来た時のヘッダー背景</summary>
	[SerializeField, Tooltip("派遣ヘッダー背景")]
	private GameObject m_HeaderBgDispatch;

	/// <summary>生成したアイコン</summary>
	private List<CharaIcon> m_IconList = new List<CharaIcon>();

	/// <summary>ソートの種類</summary>
	private SortMenu.SortType m_SortType;

	/// <summary>StatusTypeごとのフィルタ</summary>
	private bool[] m_FilterList;

	/// <summary>ロード終了時の処理</summary>
	private UnityAction m_LoadEndCallBack;

	/// <summary>初期化</summary>
	public void Init(SortMenu.SortType sortType, bool[] filterList)
	{
		m_SortType = sortType;
		m_FilterList = filterList;
	}

	/// <summary>ヘッダー背景を設定</summary>
	public void SetHeaderBg(FooterManager.Type type)
	{
		m_HeaderBgBase.SetActive(type == FooterManager.Type.Inventory_Base_Scene);
		m_HeaderBgDispatch.SetActive(type == FooterManager.Type.Inventory_Dispatch_Scene);
	}

	/// <summary>ロード終了時の処理を設定</summary>
	public void SetLoadEndCellBack(UnityAction action)
	{
		m_LoadEndCallBack = action;
	}

	/// <summary>
	/// アイコン生成開始 ※終わるまで通信中表示を出す
	/// </summary>
	/// <param name="tapAction">アイコンをタップした時の処理</param>
	public void CreateStart(UnityAction<OwnMatsuData> tapAction)
	{
		SingletonMono<NetworkIndicator>.instance.Disp();
		StartCoroutine(CoCreate(tapAction));
	}

	/// <summary>アイコン生成</summary>
	private IEnumerator CoCreate(UnityAction<OwnMatsuData> tapAction)
	{
		// Only valid characters get an icon; rank 0 ones show as unobtained silhouettes.
		foreach (OwnMatsuData data in Singleton<GameDataManager>.instance.GetOwnMatsuList())
		{
			if (data.matsuData.is_valid != 1)
			{
				continue;
			}
			CharaIcon icon = Instantiate(m_CharaIconPrefab, m_ScrollRect.content, false);
			icon.Setup(data, m_ShadowMaterial, tapAction);
			m_IconList.Add(icon);
		}

		Sort(m_SortType, false);

		// 全アイコンの画像読み込み待ち
		while (m_IconList.Exists((x) => { return !x.isCharaLoad; }))
		{
			yield return null;
		}
		// Filtered once every image has loaded: a hidden icon does not load.
		Filter();

		// The list comes back where it was left when returning from the detail screen.
		SetScrollPosY(Singleton<GameDataManager>.instance.prevCharaListScrollPosY);

		if (m_LoadEndCallBack != null)
		{
			m_LoadEndCallBack();
		}
	}

	/// <summary>スクロール位置を取得</summary>
	public float GetScrollPosY()
	{
		return m_ScrollRect.content.anchoredPosition.y;
	}

	/// <summary>スクロール位置を設定</summary>
	private void SetScrollPosY(float posY)
	{
		Vector2 pos = m_ScrollRect.content.anchoredPosition;
		pos.y = posY;
		m_ScrollRect.content.anchoredPosition = pos;
	}

	/// <summary>
	/// ソート
	/// </summary>
	/// <param name="sortType">ソートの種類</param>
	/// <param name="isResetScroll">スクロール位置を先頭に戻すか</param>
	public void Sort(SortMenu.SortType sortType, bool isResetScroll)
	{
		m_SortType = sortType;
		m_IconList.Sort((a, b) =>
		{
			int compare = a.matsuData.matsu_id - b.matsuData.matsu_id;
			return (sortType == SortMenu.SortType.Sort_ID_Reverse) ? -compare : compare;
		});

		// 並び順をスクロールビューに反映
		for (int i = 0; i < m_IconList.Count; i++)
		{
			m_IconList[i].transform.SetSiblingIndex(i);
		}

		if (isResetScroll)
		{
			SetScrollPosY(0.0f);
		}
	}

	/// <summary>フィルタを設定</summary>
	public void SetFilterList(bool[] filterList)
	{
		m_FilterList = filterList;
	}

	/// <summary>
	/// フィルタ実行
	/// The filter's toggles stand for the characters' types in order: type 1 is the first toggle.
	/// </summary>
	public void Filter()
	{
		foreach (CharaIcon icon in m_IconList)
		{
			icon.gameObject.SetActive(m_FilterList[icon.matsuData.matsuData.type - 1]);
		}
	}
}
