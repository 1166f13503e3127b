/*
 * Shows the buy-confirmation dialog for one shop item. Init fills in the name, price, description
 * and owned coin count and registers OnBeginOpen with the base window. OnBeginOpen then hooks up
 * the OK and Cancel buttons and starts loading the item icon, which is instantiated under
 * m_ItemIconRoot. The icon load is paired with an unload in OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using calvonor;
using soltazo;

using TMPro;

/// <summary>
/// ストア購入確認時のウィンド
/// </summary>
public class ShopBuyWindow : ConfirmWindowBase
{
    /// <summary> アイテムアイコンルート</summary>
    [SerializeField, Tooltip("アイテムアイコンルート")]
    private GameObject m_ItemIconRoot;
    /// <summary>コインアイコン</summary>
    [SerializeField, Tooltip("コインアイコン")]
    private GameObject m_CoinIcon;
    /// <summary>OKボタン</summary>
    [SerializeField, Tooltip("OKボタン")]
    private Button m_OKBtn;
    /// <summary>キャンセルボタン</summary>
    [SerializeField, Tooltip("キャンセルボタン")]
    private Button m_CancelBtn;
    /// <summary>購入アイテム名</summary>
    [SerializeField, Tooltip("購入アイテム名")]
    private Text m_BuyItemName;
    /// <summary>購入アイテムの価格</summary>
    [SerializeField, Tooltip("購入アイテムの価格")]
    private Text m_BuyItemPrice;
    /// <summary>購入アイテムの説明</summary>
    [SerializeField, Tooltip("購入アイテムの説明")]
    private Text m_BuyItemExplanation;
    /// <summary>所持コイン表示ルートオブジェクト</summary>
    [SerializeField, Tooltip("所持コイン表示ルートオブジェクト")]
    private GameObject m_HaveCoinRootObject;
    /// <summary>所持コイン数</summary>
    [SerializeField, Tooltip("所持コイン数")]
    private TextMeshProUGUI m_HaveCoinNum;
    /// <summary>所持コイン数の影</summary>
    [SerializeField, Tooltip("所持コイン数の影")]
    private TextMeshProUGUI m_HaveCoinNumShadow;

    private int m_ItemId;
    private ResourceLoadOperation m_LoadIconOperation;
    
    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="itemId">アイテムId</param>
    public void Init(int itemId, string itemName, string itemExplanation, bool isCoin, string priceText, int haveCoinNum)
    {
        m_ItemId = itemId;
        m_BuyItemPrice.text = priceText;
        m_BuyItemName.text = itemName;
        m_BuyItemExplanation.text = itemExplanation;
        m_CoinIcon.SetActive(isCoin);
        m_HaveCoinNum.text = haveCoinNum.ToString();
        // The shadow copies the main text so both show the same count.
        m_HaveCoinNumShadow.text = m_HaveCoinNum.text;

        // 開く前処理登録
        onBeginOpen = OnBeginOpen;

    }

    /// <summary>
    /// 開く前
    /// </summary>
    private void OnBeginOpen()
    {
        SetBtnAction();
        // Init must have run first, because the coroutine finds the icon through m_ItemId.
        StartCoroutine(CoLoadIcomImage());
    }

    /// <summary>
    /// ボタンアクションセット
    /// </summary>
    private void SetBtnAction()
    {
        m_OKBtn.onClick.AddListener(OnOk);
        m_CancelBtn.onClick.AddListener(OnCancel);
    }

    public override void Close()
    {
        m_HaveCoinRootObject.SetActive(false);
        base.Close();
    }

    /// <summary>
    /// アイコン読み込み
    /// </summary>
    private IEnumerator CoLoadIcomImage() {
        // The icon id comes from the item's master data, and OnDestroy looks it up again the same
        // way to unload it.
        int iconID = MasterDataManager.instance.GetItemData(m_ItemId).icon_id;
        m_LoadIconOperation = ResourceUtility.LoadItemIcon(iconID);
        yield return m_LoadIconOperation;

        var prefab = m_LoadIconOperation.GetAsset<GameObject>();
        // A null asset leaves the icon root empty and ends the coroutine.
        if (prefab == null) { // NOTE:返る前提
            yield break;
        }
        // Passing false for worldPositionStays keeps the prefab's local layout under the icon
        // root.
        GameObject.Instantiate<GameObject>(prefab, m_ItemIconRoot.transform, false);
    }

    private void OnDestroy()
    {
        // The operation field is set only once loading has started, so an icon that was never
        // requested is not unloaded.
        if (m_LoadIconOperation != null) {
            int iconID = MasterDataManager.instance.GetItemData(m_ItemId).icon_id;
            ResourceUtility.UnloadItemIcon(iconID);
        }
        
    }
}
