/*
 * A confirmation window for using one item that shows its name and a loaded icon and sends OK or
 * cancel presses to a callback. Init resolves the item either from master data for the
 * digital-currency entry or from owned data. It disables OK for items that cannot be used here,
 * then starts the icon load. OnDestroy unloads the icon only when CoLoadIcomImage created one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アイテム使用確認ウィンドウ
/// </summary>
public class ItemUseWindow : ConfirmWindowBase
{
    [Tooltip("アイテム使用ウィンドウ")]
    [SerializeField]
    private GameObject m_ItemUseWindow = null;

    [SerializeField]
    [Tooltip("アイテムアイコンルート")]
    private GameObject m_ItemIconRoot = null;

    [SerializeField]
    [Tooltip("無効なボタン")]
    private GameObject m_DisabledBtn = null;

    [SerializeField]
    [Tooltip("OKボタン")]
    private Button m_OKBtn = null;

    [SerializeField]
    [Tooltip("キャンセルボタン")]
    private Button m_CancelBtn = null;

    [SerializeField]
    [Tooltip("アイテム名")]
    private Text m_ItemName = null;

    // 選択アイテムID
    private int m_ItemID = 0;

    // 生成したアイコン
    private GameObject m_CreateIcon = null;

    // アイテムのロード操作オブジェクト
    private ResourceLoadOperation m_LoadIconOperation = null;

    #region Property
    public int SelectItemID
    {
        get { return m_ItemID; }
    }
    #endregion

    #region Public function
    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(int itemID, ResourceLoadOperation operation, bool isBattle = false)
    {
        m_ItemID = itemID;
        m_LoadIconOperation = operation;

        OwnItemData ownItemData;
        int dtxItemID = CommonDefaines.ITEM_ID_EXT_NORMAL_DTX;
        // The currency entry has no owned record, so a placeholder with count 0 is built from
        // master data.
        if (m_ItemID == dtxItemID)
        {
            // デジタル通貨の場合はマスターデータから作成
            ItemData dtxItemData = MasterDataManager.instance.GetItemData(dtxItemID);
            ownItemData = new OwnItemData(0, dtxItemData.id, 0);
            m_ItemName.text = dtxItemData.name;
        }
        else
        {
            ownItemData = GameDataManager.instance.GetOwnItemData(itemID);
            m_ItemName.text = ownItemData.itemData.name;
        }

        // 使用できないアイテムの場合はOKボタンを無効化
        if ((!isBattle && ownItemData.itemData.item_type == (int)ItemType.Janken) || ownItemData.item_id == dtxItemID)
        {
            m_OKBtn.interactable = false;
            // Because OK has just been made non-interactable, this always shows the
            // disabled-button object.
            m_DisabledBtn.SetActive(!m_OKBtn.interactable);
        }

        // アイコンの読み込み
        StartCoroutine(CoLoadIcomImage());
    }

    /// <summary>
    /// ボタンアクション設定
    /// </summary>
    public void SetBtnAction(UnityEngine.Events.UnityAction<bool> btnAction)
    {
        // Each call adds another pair of listeners, so calling it twice would invoke the callback
        // twice per press.
        m_OKBtn.onClick.AddListener(() =>
        {
            btnAction(true);
        });
        m_CancelBtn.onClick.AddListener(() =>
        {
            btnAction(false);
        });
    }

    /// <summary>
    /// アイコン画像を設定
    /// </summary>
    public void SetIcomImage(GameObject iconObj)
    {
        // The copy made here is not stored in m_CreateIcon, so OnDestroy does not count it when
        // deciding whether to unload.
        Instantiate(iconObj, m_ItemIconRoot.transform, false);
    }
    #endregion

    #region Coroutine
    /// <summary>
    /// アイコン画像の読み込み
    /// </summary>
    private IEnumerator CoLoadIcomImage()
    {
        int iconID = MasterDataManager.instance.GetItemData(m_ItemID).icon_id;
        // This replaces the operation passed to Init with a new load for this item's icon id.
        m_LoadIconOperation = ResourceUtility.LoadItemIcon(iconID);
        yield return m_LoadIconOperation;
        GameObject prefab = m_LoadIconOperation.GetAsset<GameObject>();
        if (prefab == null)
        {
            yield break;
        }

        m_CreateIcon = Instantiate(prefab, m_ItemIconRoot.transform, false);
    }
    #endregion

    #region MonoBehaviour function
    private void OnDestroy()
    {
        // The icon id is looked up again from master data by m_ItemID to match the load made in
        // CoLoadIcomImage.
        if (m_CreateIcon != null)
        {
            int iconID = MasterDataManager.instance.GetItemData(m_ItemID).icon_id;
            ResourceUtility.UnloadItemIcon(iconID);
        }
    }
    #endregion
}
