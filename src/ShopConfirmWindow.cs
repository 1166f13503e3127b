/*
 * Shows the result dialog after a shop purchase. Init stores the item id and name and registers
 * OnBeginOpen, which hooks up the close button, shows the bought item's name and loads its icon
 * under m_ItemIconRoot. OnDestroy unloads the icon only if loading was started.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using calvonor;
using soltazo;

/// <summary>
/// ストア購入確認時のウィンド
/// </summary>
public class ShopConfirmWindow : WindowBase
{
    /// <summary> アイテムアイコンルート</summary>
    [SerializeField, Tooltip("アイテムアイコンルート")]
    private GameObject m_ItemIconRoot;
    /// <summary>閉じるボタン</summary>
    [SerializeField, Tooltip("閉じるボタン")]
    private Button m_CloseBtn;
    /// <summary>購入したアイテム名</summary>
    [SerializeField, Tooltip("購入したアイテム名")]
    private Text m_BoughtItemName;

    private string m_ItemName;
    private int m_ItemId;
    private ResourceLoadOperation m_LoadIconOperation;
    
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="itemId">アイテムId</param>
    public void Init(int itemId, string itemName)
    {
        m_ItemName = itemName;
        m_ItemId = itemId;
        // 開く前処理登録
        onBeginOpen = OnBeginOpen;

    }

    /// <summary>
    /// 開く前
    /// </summary>
    private void OnBeginOpen()
    {
        // Init must be called first, because the name text and the icon both come from the values
        // it stored.
        SetBtnAction();
        SetDispParam();
        StartCoroutine(CoLoadIcomImage());
    }

    /// <summary>
    /// ボタンアクションセット
    /// </summary>
    private void SetBtnAction()
    {
        m_CloseBtn.onClick.AddListener(()=> {
            // The shop result sound plays before the window closes.
            SingletonMono<AudioManager>.instance.PlaySe(SeId.SHOP_RESULT);
            Close();
        });
    }

    private void SetDispParam()
    {
        m_BoughtItemName.text = m_ItemName;
    }

    private IEnumerator CoLoadIcomImage() {
        int iconID = MasterDataManager.instance.GetItemData(m_ItemId).icon_id;
        m_LoadIconOperation = ResourceUtility.LoadItemIcon(iconID);
        yield return m_LoadIconOperation;

        var prefab = m_LoadIconOperation.GetAsset<GameObject>();
        // A null asset leaves the icon root empty, and the window still works without it.
        if (prefab == null) { // NOTE:返る前提
            yield break;
        }
        GameObject.Instantiate<GameObject>(prefab, m_ItemIconRoot.transform, false);
    }
    private void OnDestroy()
    {
        // The icon id is looked up again from m_ItemId, so the unload matches the id loaded in
        // CoLoadIcomImage.
        if (m_LoadIconOperation != null) {
            int iconID = MasterDataManager.instance.GetItemData(m_ItemId).icon_id;
            ResourceUtility.UnloadItemIcon(iconID);
        }
    }
}
