/*
 * One shop row. Init stores the row's ShopItem and its index, fills the name and price text, shows
 * the coin icon for coin items, and starts loading the item icon asynchronously. A tap passes the
 * stored index to the callback ShopListManager supplies, and destroying the row unloads the icon
 * again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopListNode : MonoBehaviour
{   
    /// アンダーライン
    [SerializeField, Tooltip("アンダーライン")]
    private GameObject m_DotLine;

    /// アイコンルート
    [SerializeField, Tooltip("アイコンルート")]
    private GameObject m_IconRoot;

    /// コインアイコン
    [SerializeField, Tooltip("コインアイコン")]
    private GameObject m_CoinIcon;

    /// アイコンのタップ場所
    [SerializeField, Tooltip("アイコンのタップ可能範囲")]
    private Button m_IconTapArea;

    /// アイテム名
    [SerializeField, Tooltip("アイテム名")]
    private Text m_ItemName;

    /// 価格
    [SerializeField, Tooltip("価格")]
    private Text m_Price;

    /// 自分のアイテムのデータ
    private ShopListManager.ShopItem m_ItemData;

    /// 自分が持つショップアイテムのID
    private int m_ShopItemID;

    private ResourceLoadOperation m_ItemLoadOperation;

    /// 初期化
    public void Init(ShopListManager.ShopItem itemID, int shopItemID)
    {
        m_ItemData = itemID;
        m_ShopItemID = shopItemID;
        // 表示パラメータの設定
        SetDispParam();

        // 画像を非同期でロードする
        StartCoroutine( CoLoadItemImage() );

        // 価格表示の切り替え
        SetPriceData();
    }
    /// Tapボタンに関数をセットする
    public void SetTapIconAction( UnityEngine.Events.UnityAction<int> action )
    {
        // Each call adds a listener; the stored index is read when the tap happens.
        m_IconTapArea.onClick.AddListener(() => {
            action( m_ShopItemID );
        });
    }

    /// 価格表示の切り替え
    private void SetPriceData()
    {
        m_Price.text = m_ItemData.priceText;

        // コインでの購入アイテムならアイコンを表示
        m_CoinIcon.SetActive(m_ItemData.isCoin);
    }

    /// 表示パラメータの設定
    private void SetDispParam()
    {
        m_ItemName.text = m_ItemData.name;
    }

    private IEnumerator CoLoadItemImage() {
        // The icon ID comes from master data for the row's item.
        int iconID = MasterDataManager.instance.GetItemData( m_ItemData.itemID ).icon_id;

        // IDからバンドル名を求めつつ、対象バンドルの非同期読み込み開始
        m_ItemLoadOperation = ResourceUtility.LoadItemIcon( iconID );

        // Waits for the asynchronous bundle load before reading the asset.
        yield return m_ItemLoadOperation;

        GameObject prefab = m_ItemLoadOperation.GetAsset<GameObject>();

        // If no asset was loaded, the icon root stays empty.
        if( prefab == null ) {
            yield break;
        }

        Object.Instantiate( prefab, m_IconRoot.transform, false );
    }

    private void OnDestroy() {
        // 使っていたアイコンのアンロードを開始する
        if( m_ItemData != null ) {
            // Only rows that went through Init unload an icon.
            int iconID = MasterDataManager.instance.GetItemData( m_ItemData.itemID ).icon_id;
            ResourceUtility.UnloadItemIcon( iconID );
        }
    }
}
