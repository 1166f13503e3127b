/*
 * One row of the item list shows count, name and description and lazily loads the item's icon
 * prefab. Setup copies the owned-item data, fills the texts and wires the row button to report the
 * node id. StartLoadIcon runs CoLoadItemImage at most once at a time. OnEnable restarts a load
 * that a disable interrupted, and the stored load operation is reused so nothing is requested
 * twice. OnDestroy unloads the icon only if one was instantiated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemListNode : MonoBehaviour
{
    [SerializeField]
    [Tooltip("アイテムノード")]
    private GameObject m_ItemNode = null;

    [SerializeField]
    [Tooltip("アイテム画像ルート")]
    private GameObject m_ItemIconRoot = null;

    [Tooltip("ノードの下線")]
    [SerializeField]
    private GameObject m_DotLine = null;

    [SerializeField]
    [Tooltip("所持数")]
    private Text m_ItemNum = null;

    [Tooltip("アイテム名")]
    [SerializeField]
    private Text m_ItemName = null;

    [SerializeField]
    [Tooltip("アイテム説明")]
    private Text m_ItemExplanation = null;

    [Tooltip("タップ判定")]
    [SerializeField]
    private Button m_IconBtn = null;

    private GameObject m_LoadItemIcon = null;
    private bool m_isLoadIcon = false;

    // ノードID
    int m_NodeID = 0;

    // アイテムデータ
    OwnItemData m_ItemData = null;

    // アイコン画像読み込みコルーチン
    IEnumerator m_CoIconLoad = null;

    // アイテムのロード操作オブジェクト
    private ResourceLoadOperation m_ItemLoadOperation = null;

    #region Property
    public int nodeID
    {
        get { return m_NodeID; }
    }

    public OwnItemData ItemData
    {
        get { return m_ItemData; }
    }
    #endregion

    #region Public function
    /// <summary>
    /// セットアップ
    /// </summary>
    public void Setup(OwnItemData itemData, int nodeID, UnityEngine.Events.UnityAction<int> action = null)
    {
        // データの値をすべて上書き
        m_ItemData = new OwnItemData(itemData.id, itemData.item_id, itemData.num);

        // データを反映
        UpdateNode(m_ItemData);

        m_NodeID = nodeID;

        // 選択ボタンのアクションを設定
        m_IconBtn.onClick.AddListener(() =>
        {
            if (action != null)
            {
                // m_NodeID is read when the button is clicked, not when the listener is added, so
                // it reflects the value assigned above.
                action(m_NodeID);
            }
        });
    }

    /// <summary>
    /// 使用アイテムのIDリストを設定
    /// </summary>
    public void SetUsingItems(List<int> usingItemIDList)
    {
        // 自身のアイテムIDが一致した場合所持数を１減らす
        foreach (int itemID in usingItemIDList)
        {
            // Each matching entry subtracts one, so a list [7, 7] lowers the count of the entry
            // with id 7 by 2.
            if(m_ItemData.id == itemID)
            {
                m_ItemData.num -= 1;
            }
        }

        // データを再反映
        UpdateNode(m_ItemData);
    }

    /// <summary>
    /// 下線を削除
    /// </summary>
    public void DaleteDotLine()
    {
        m_DotLine.SetActive(false);
    }

    /// <summary>
    /// データを反映
    /// </summary>
    public void UpdateNode(OwnItemData itemData)
    {
        // The item's master data must be present, because name and explanation are read from it.
        // The passed object also replaces m_ItemData.
        m_ItemNum.text = string.Format("x{0}", itemData.num.ToString());
        m_ItemName.text = itemData.itemData.name;
        m_ItemExplanation.text = itemData.itemData.explanation;
        m_ItemData = itemData;
    }

    public void StartLoadIcon()
    {
        // Once an icon exists it is never loaded again. A load that is still pending is left
        // to finish.
        if (m_isLoadIcon == false && m_CoIconLoad == null)
        {
            m_CoIconLoad = CoLoadItemImage();
            if (this.gameObject.activeInHierarchy == true)
            {
                StartCoroutine(m_CoIconLoad);
            }
        }
    }
    #endregion

    #region Coroutin
    /// <summary>
    /// アイコン画像の読み込み
    /// </summary>
    IEnumerator CoLoadItemImage()
    {
        // 画像の読み込み
        // A load cut short by a disable is waited on again rather than requested a second time.
        if (m_ItemLoadOperation == null)
        {
            // The operation is created only once. A restarted coroutine yields on the existing
            // operation instead of issuing a second load.
            m_ItemLoadOperation = ResourceUtility.LoadItemIcon(m_ItemData.itemData.icon_id);
        }
        yield return m_ItemLoadOperation;
        GameObject prefab = m_ItemLoadOperation.GetAsset<GameObject>();
        // Without a prefab, m_isLoadIcon stays false. A later StartLoadIcon runs again, but it
        // waits on the same stored operation.
        if (prefab == null)
        {
            m_CoIconLoad = null;
            yield break;
        }

        // Instantiate
        m_LoadItemIcon = Instantiate(prefab, m_ItemIconRoot.transform, false);
        m_isLoadIcon = true;
        m_CoIconLoad = null;
    }
    #endregion

    #region MonoBehaviour function
    private void OnEnable()
    {
        if(m_CoIconLoad != null)
        {
            // A non-null field here means a load was started or deferred but never finished. A
            // fresh enumerator is started because the old one may have been halted by the disable.
            m_CoIconLoad = CoLoadItemImage();
            StartCoroutine(m_CoIconLoad);
        }
    }
    private void OnDestroy()
    {
        // The unload is keyed on the instantiated icon, so rows whose load never produced a prefab
        // release nothing.
        if (m_LoadItemIcon != null)
        {
            ResourceUtility.UnloadItemIcon(m_ItemData.itemData.icon_id);
        }
    }
    #endregion

}
