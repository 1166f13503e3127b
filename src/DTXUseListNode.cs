/*
 * Shows one owned DTX entry in a list. Setup stores the entry, picks one of two icon sets from its
 * count, and sets opacity and clickability from own_mbox_id. SetBtnAction then makes a click
 * report the stored entry's id. Setup has to run before the button is clicked, because the click
 * handler reads the stored data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class DTXUseListNode : MonoBehaviour
{
	/// <summary>
	/// Groups the objects of one display variant. Index 0 is shown for the DTX type and index 1 for
	/// DTXR, so the array needs both entries; only index 1 has its countText written.
	/// </summary>
	[Serializable]
	private class IconData
	{
		public GameObject icon;
		public GameObject name;
		public GameObject count;
		public Text countText;
	}

	/// <summary>
	/// DTX情報
	/// </summary>
	private OwnDtxData m_DtxData = null;

	/// <summary>
	/// DTXの種別
	/// </summary>
	private MatsuBoxListManager.Type m_DtxType = MatsuBoxListManager.Type.DTX;

	/// <summary>
	/// 通常DTX表示
	/// </summary>
	[SerializeField, Tooltip("DTXノード")] private IconData[] m_Icon = new IconData[2];

	/// <summary>
	/// アイコンのボタン
	/// </summary>
	[SerializeField, Tooltip("アイコンボタン")] private Button m_IconBtn;
	/// <summary>
	/// アイコンのキャンバス
	/// </summary>
	[SerializeField, Tooltip("アイコンのキャンバス")] private CanvasGroup m_Icons;
	/// <summary>
	/// 使用回数表示のキャンバス
	/// </summary>
	[SerializeField, Tooltip("使用回数表示のキャンバス")] private CanvasGroup m_UseLimit;
	/// <summary>
	/// 量産型じゃないDTXのシェーダー
	/// </summary>
	[SerializeField, Tooltip("量産型じゃないDTXのシェーダー")] private Image m_ShadeDTX;
	[SerializeField, Tooltip("量産型DTXのシェーダー")] private Image m_ShadeDTXR;

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="dtxData">DTXの所持データ</param>
	public void Setup(OwnDtxData dtxData)
	{
		m_DtxData = dtxData;
		// A count of -1 selects DTX and any other count selects DTXR. For example, a count of 3
		// gives DTXR, whose icon set shows "3".
		m_DtxType = m_DtxData.count == -1 ? MatsuBoxListManager.Type.DTX : MatsuBoxListManager.Type.DTXR;
		SetDispIcon();

		// When own_mbox_id is -1, the node is fully opaque and clickable, and both shade images
		// are transparent. Any other id dims icons and count to 0.6, raises both shades to 0.6
		// alpha and disables the button. Only the alpha channel of the shades changes; their
		// colour is kept.
		if (dtxData.own_mbox_id == -1)
		{
			m_IconBtn.interactable = true;
			m_Icons.alpha = 1.0f;
			m_UseLimit.alpha = 1.0f;
			Color col = m_ShadeDTX.color;
			col.a = 0;
			m_ShadeDTX.color = col;
			col = m_ShadeDTXR.color;
			col.a = 0;
			m_ShadeDTXR.color = col;
		}
		else {
			m_IconBtn.interactable = false;
			m_Icons.alpha = 0.6f;
			m_UseLimit.alpha = 0.6f;
			Color col = m_ShadeDTX.color;
			col.a = 0.6f;
			m_ShadeDTX.color = col;
			col = m_ShadeDTXR.color;
			col.a = 0.6f;
			m_ShadeDTXR.color = col;
		}
	}

	/// <summary>
	/// ボタンのアクション設定
	/// </summary>
	/// <param name="action">アクション</param>
	public void SetBtnAction(UnityAction<int> action)
	{
		// The lambda reads m_DtxData when the click happens, so a later Setup changes the id
		// reported. Each call adds another listener rather than replacing the earlier one.
		m_IconBtn.onClick.AddListener(() => { action(m_DtxData.id); });
	}

	private void SetDispIcon()
	{
		m_Icon[0].icon.SetActive(m_DtxType == MatsuBoxListManager.Type.DTX);
		m_Icon[0].name.SetActive(m_DtxType == MatsuBoxListManager.Type.DTX);
		m_Icon[0].count.SetActive(m_DtxType == MatsuBoxListManager.Type.DTX);

		m_Icon[1].icon.SetActive(m_DtxType == MatsuBoxListManager.Type.DTXR);
		m_Icon[1].name.SetActive(m_DtxType == MatsuBoxListManager.Type.DTXR);
		m_Icon[1].count.SetActive(m_DtxType == MatsuBoxListManager.Type.DTXR);

		// Written for both types; for DTX the text holds -1, but its object is hidden by the lines
		// above.
		m_Icon[1].countText.text = m_DtxData.count.ToString();
    }
}
