/*
 * Runs the shop screen. Setup caches the player's coin and item counts, then requests the
 * coin-shop list; its reply chains the store-product request, and that reply replays saved
 * receipts and starts a coroutine that builds one row per store product and then one per coin
 * item. Each row reports its position through OpenBuyWindow, and that position indexes
 * m_ShopItemList, so rows and items are always appended together. OK in the buy window checks
 * ownership limits, then either spends coins through the server or runs a store purchase whose
 * receipt is sent to the server. Each outcome sets the buy window's onClosed handler before
 * closing it, which shows an error dialog or the confirmation window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopListManager : MonoBehaviour
{
    /// <summary>
    /// Display model for one list row, filled either from a store product (isCoin false) or from a
    /// coin-shop entry (isCoin true).
    /// </summary>
    public class ShopItem
    {
        /// <summary>
        /// Shop or product entry ID sent in purchase requests and used to find the matching
        /// product.
        /// </summary>
        public int id;
        public string name;
        public string explanation;
        /// <summary>
        /// Item handed to the player, used for limits, the icon and the confirmation window.
        /// </summary>
        public int itemID;
        public int itemNum;
        /// <summary>
        /// For store products this is the whole-number part of the localized price; for coin items
        /// it is the coin cost checked in BuyItem.
        /// </summary>
        public int price;
        /// <summary>
        /// Text shown on the row and in the buy window; for store products it is the store's
        /// formatted price string.
        /// </summary>
        public string priceText;
        public int order;
        /// <summary>
        /// Chooses the purchase path in BuyItem and whether the row shows a coin icon.
        /// </summary>
        public bool isCoin;
    }

    /// リストのノード
    [SerializeField, Tooltip( "ノード" )]
    private GameObject m_ShopListNode;

    /// リストのノードの親
    [SerializeField, Tooltip( "ノードルート" )]
    private GameObject m_ShopListNodeRoot;

    /// 所持コイン数の表示影
    [SerializeField, Tooltip( "所持コイン数の表示の影" )]
    private TextMeshProUGUI HaveCoinNumShadow;

    /// 所持コイン数の表示
    [SerializeField, Tooltip( "所持コイン数の表示" )]
    private TextMeshProUGUI HaveCoinNum;

    /// 戻るボタン
    [SerializeField, Tooltip( "戻るボタン" )]
    private Button m_BackBtn;

    /// 購入ウィンドウ
    [SerializeField, Tooltip( "購入ウィンドウ" )]
    private ShopBuyWindow m_BuyWindow;

    /// 表示している購入ウィンドウ
    private ShopBuyWindow m_DispBuyWindow = null;

    [SerializeField, Tooltip("購入確認ウィンドウ")]
    private ShopConfirmWindow m_ConfirmWindow;
    /// <summary>
    /// Created on first use by OpenConfirmWindow and reused afterwards.
    /// </summary>
    private ShopConfirmWindow m_DispConfirmWindow;

    /// 選択しているショップアイテム
    private int m_SelectShopItemID = 0;

    /// 持っているアイテムの数
    private int m_HaveItemNum = 0;

    /// 持っているコインの数
    private int m_HaveCoin = 0;

    /// <summary>
    /// Upper bound for the coin count shown and cached; see UpdateHaveCoinNum.
    /// </summary>
    private const int COIN_MAX_COUNT = 999999;

    /// 作成コルーチン
    private IEnumerator m_CoCreateNodeList;
    /// <summary>
    /// Inner coroutine currently run by CreateNode, kept so OnDestroy can stop it.
    /// </summary>
    private IEnumerator m_CoCreateNode;

    /// <summary>
    /// Shown when a coin purchase costs more than the cached coin count.
    /// </summary>
    private readonly string ERROR_MESSAGE_COIN_IS_MISSING = "コインが不足しています";
    private readonly string ERROR_MESSAGE_NETWORK = "支払い処理が\n正常に完了しませんでした\n\n電波状態の良い場所で\nもう一度購入操作を行ってください";
    private readonly string ERROR_MESSAGE_MONETIZE = "支払い処理が\n正常に完了しませんでした\n\n電波状態の良い場所で\nもう一度購入操作を行ってください";

    /// リストの一覧
    private List<ShopListNode> m_ShopListNodeList = new List<ShopListNode>();
    /// <summary>
    /// Parallel to m_ShopListNodeList: entry i belongs to the row created with index i, and the
    /// selection is looked up here by that index.
    /// </summary>
    private List<ShopItem> m_ShopItemList = new List<ShopItem>();
    /// <summary>
    /// Coin-shop entries from shop/get_item_list, reordered by their order field.
    /// </summary>
    private List<ShopData> m_ShopDataList = new List<ShopData>();
    /// <summary>
    /// Store products from monetize/get_product_list, reordered by their order field.
    /// </summary>
    private List<ShopProductData> m_ShopProductList = new List<ShopProductData>();

    /// <summary>
    /// Caches coins through UpdateHaveCoinNum, which clamps them, and the owned-item count used by
    /// IsBuyable, then starts the two-step list load.
    /// </summary>
    public void Setup()
    {
        m_HaveCoin = GameDataManager.instance.coin;
        UpdateHaveCoinNum(m_HaveCoin);

        m_HaveItemNum = GameDataManager.instance.GetHaveItemNum();

        // リスト作成
        CreateShopList();
    }

    /// 戻るボタンの挙動を渡してもらう
    public void SetBackBtnAction(UnityEngine.Events.UnityAction action)
    {
		// OnDestroy here only stops the list-building coroutines, and it runs before the caller's
		// action, so no more rows are built after leaving.
		System.Action callback = () => {
			OnDestroy();
			action();
		};

		// Each call adds another listener; listeners added earlier stay attached.
		m_BackBtn.onClick.AddListener(() => {
			callback();
			AudioManager.instance.PlaySe( SeId.SYS_CANCEL );
		});
    }

    /// リストの作成
    public void CreateShopList()
    {
        GetItemList();
    }

    /// アイテムリスト取得.
    private void GetItemList()
    {
        var req = new ReqShopGetItemList();
        // The reply goes to ResponseShopGetItemList, which chains the product-list request.
        NetworkManager.instance.Request<ResShopGetItemList>("shop/get_item_list", req, ResponseShopGetItemList);
    }

    /// アイテムリスト取得した時.
    private void ResponseShopGetItemList(NetworkClient.Result result, string error, ResShopGetItemList res)
    {
        // On failure only an error is logged; the product list is not requested, so no rows are
        // built and the fade-in does not run.
        if (result != NetworkClient.Result.Success)
        {
            Debug.LogError("Error：" + error);
            return;
        }

        m_ShopDataList = res.list;
        // Ascending by order, e.g. orders 3, 1, 2 become 1, 2, 3.
        m_ShopDataList.Sort((ShopData x, ShopData y) => x.order - y.order);

        var req = new ReqMonetizeGetProductList();
        NetworkManager.instance.Request<ResMonetizeGetProductList>("monetize/get_product_list", req, ResponseShopGetProductList);
    }

    /// 課金アイテムリスト取得した時.
    private void ResponseShopGetProductList(NetworkClient.Result result, string error, ResMonetizeGetProductList res)
    {
        // All list work waits until the network indicator has been hidden.
        NetworkIndicator.instance.Undisp(() =>
        {
            m_ShopProductList = res.list;
            m_ShopProductList.Sort((ShopProductData x, ShopProductData y) => x.order - y.order);

            // Pending receipts are replayed before the list coroutine starts; RestoreProduct only
            // sends a request, so row building proceeds meanwhile.
            RestoreProduct();

            // リスト作成
            m_CoCreateNodeList = CreateNode();
            // Kept in a field so OnDestroy can stop it mid-build.
            StartCoroutine(m_CoCreateNodeList);

            //　フェードイン
            FadeManager.instance.Play( FadeManager.Type.IN );
        });
    }

    /// ノードの作成
    private IEnumerator CreateNode()
    {
        // Store products come first, so they take the lower indices and coin items follow.
        m_CoCreateNode = CreateNodeproductItem();
        yield return StartCoroutine(m_CoCreateNode);

        m_CoCreateNode = CreateNodeCoinBuyItem();
        yield return StartCoroutine(m_CoCreateNode);

        // 1つ以上ノードがあれば
        if (m_ShopListNodeList.Count > 0)
        {
        }

        // Cleared when done, so OnDestroy has nothing to stop after a finished build.
        m_CoCreateNode = null;
        m_CoCreateNodeList = null;
    }

    /// 課金アイテムの作成
    private IEnumerator CreateNodeproductItem()
    {
        // If the purchase system is not initialized, no store rows are added and indices start
        // with the coin items.
        if (PurchaseManager.instance.isInitialized == false) yield break;

        // ソート
        m_ShopProductList.Sort((ShopProductData x, ShopProductData y) => x.order - y.order);

        // リストの作成
        foreach (ShopProductData itemData in m_ShopProductList)
        {
            // リストデータがない場合
            if (itemData == null)
            {
                Debug.Log("Not item Data");
                continue;
            }

            // 商品情報の取得
            UnityEngine.Purchasing.Product product = null;
            // Without a common_id or a store product, the row shows price 0 and the text "0".
            if (itemData.common_id != null)
            {
                product = PurchaseManager.instance.GetProduct(itemData.common_id);
            }
            int price = 0;
            string priceText = "0";
            if (product != null)
            {
                // Decimal.ToInt32 drops the fraction, e.g. 1.99 becomes 1.
                price = Decimal.ToInt32(product.metadata.localizedPrice);
                priceText = product.metadata.localizedPriceString;
            }

            ShopItem item = new ShopItem();
            item.id = itemData.id;
            item.name = itemData.name;
            item.explanation = itemData.explanation;
            item.itemID = itemData.item_id;
            item.itemNum = itemData.item_num;
            item.price = price;
            item.priceText = priceText;
            item.order = itemData.order;
            item.isCoin = false;

            //　生成
            var node = Instantiate<GameObject>(m_ShopListNode);
            ShopListNode shopListNode = node.GetComponent<ShopListNode>();
            node.transform.SetParent(m_ShopListNodeRoot.transform, false);

            // The node count before the Add is this row's index, equal to its position in
            // m_ShopItemList after the next two Adds.
            shopListNode.Init(item, m_ShopListNodeList.Count);
            shopListNode.SetTapIconAction(OpenBuyWindow);
            m_ShopItemList.Add(item);
            m_ShopListNodeList.Add(shopListNode);

            // Builds one row per frame.
            yield return null;
        }
    }

    /// コイン購入アイテムの作成
    private IEnumerator CreateNodeCoinBuyItem()
    {
        // ソート
        m_ShopDataList.Sort((ShopData x, ShopData y) => x.order - y.order);

        // リストの作成
        foreach (ShopData itemData in m_ShopDataList)
        {
            // リストデータがない場合
            if (itemData == null)
            {
                Debug.Log("Not item Data");
                continue;
            }
            // コインに関係しない場合
            if (itemData.type != 0)
            {
                // Only entries with type 0 become coin rows; other entries are dropped.
                continue;
            }

            ShopItem item = new ShopItem();
            item.id = itemData.id;
            item.name = itemData.name;
            item.explanation = itemData.explanation;
            item.itemID = itemData.item_id;
            item.itemNum = itemData.item_num;
            item.price = itemData.price;
            // Coin rows show the bare number, e.g. 300 becomes "300".
            item.priceText = itemData.price.ToString();
            item.order = itemData.order;
            item.isCoin = true;

            //　生成
            var node = Instantiate<GameObject>(m_ShopListNode);
            ShopListNode shopListNode = node.GetComponent<ShopListNode>();
            node.transform.SetParent(m_ShopListNodeRoot.transform, false);

            shopListNode.Init(item, m_ShopListNodeList.Count);
            shopListNode.SetTapIconAction(OpenBuyWindow);
            m_ShopItemList.Add(item);
            m_ShopListNodeList.Add(shopListNode);

            yield return null;
        }
    }

    /// 購入ウィンドウの表示
    private void OpenBuyWindow(int shopItemID)
    {
        AudioManager.instance.PlaySe(SeId.SYS_DECIDE);

        // shopの情報の保存
        m_SelectShopItemID = shopItemID;
        // shopItemID is the row index from ShopListNode; the selection is stored before any check,
        // so BuyItem reads this row.
        var shopItem = m_ShopItemList[m_SelectShopItemID];
		if ( shopItem == null ) {
			Debug.LogError( "Not shop item data." );
			return;
		}
        // ウィンドウ表示
        if (m_DispBuyWindow == null)
        {
            // A new window is built only while m_DispBuyWindow is null; Init receives the cached
            // coin count.
            m_DispBuyWindow = Instantiate<ShopBuyWindow>(m_BuyWindow);
            m_DispBuyWindow.Init( shopItem.itemID, shopItem.name, shopItem.explanation, shopItem.isCoin, shopItem.priceText, m_HaveCoin );
            m_DispBuyWindow.onOk = () =>
            {
                // shopItem is the row captured at tap time; BuyItem reads it again through
                // m_SelectShopItemID.
                if (IsBuyable(shopItem))
                {
                    BuyItem();
                }
                else
                {

					// The limit dialog is attached to onClosed before the close, so it opens after
					// the buy window has closed.
					m_DispBuyWindow.onClosed = () =>
					{
						var dialog = CommonObject.instance.CreateSystemDialogOk();
						string errorMsg = "アイテムの所持上限数を";
						errorMsg += "\n";
						errorMsg += "超えてしまうため";
						errorMsg += "\n";
						errorMsg += "選択した項目は購入できません";

						dialog.SetText(errorMsg);
						dialog.Open();
					};
                        CloseBuyWindow();

                }
            };
            // Cancel just closes; it sets no onClosed handler.
            m_DispBuyWindow.onCancel = () =>
            {
                AudioManager.instance.PlaySe(SeId.SYS_DECIDE);
                CloseBuyWindow();
            };
            m_DispBuyWindow.Open();
        }
    }
    /// 購入可能かどうかの判定
    private bool IsBuyable(ShopItem shopItem)
    {
        // Returns false when a purchase would exceed a limit; only items for which IsIncreaseType
        // returns true count toward the owned-item cap.
        int itemID = shopItem.itemID;
        int maxItemNum = GameDataManager.instance.maxOwnItemNum;

        // アイテム数が増加する系のアイテムの場合
        if (IsIncreaseType(itemID))
        {
            // 現在のアイテム数に購入によるアイテム数が上限を超えてしまう場合
            if (m_HaveItemNum + shopItem.itemNum > maxItemNum)
            {
                // e.g. holding 95 with a cap of 100, a pack of 10 gives 105 > 100 and is refused.
                return false;
            }
            // DTXかどうかの判定
            if (itemID == CommonDefaines.ITEM_ID_EXT_NORMAL_DTX)
            {
                // DTX also has its own cap, checked on top of the general one.
                int haveDtxNum = GameDataManager.instance.GetHaveDtxNum();
                if (haveDtxNum + shopItem.itemNum > MasterDataManager.instance.cfgMaxOwnDtxNum)
                {
                    return false;
                }
            }
        }
        // アイテム所持上限増加以外の入手アイテム
        else if (itemID == CommonDefaines.ITEM_ID_EXT_MAX_ITEM_NUM) {
            ItemData itemData = MasterDataManager.instance.GetItemData( itemID );
            ExtensionItemData extItemData = MasterDataManager.instance.GetExtensionItemData( itemData.item_type_id );

            // e.g. current cap 100, extension_num 50, buying 2: 100 + 100 = 200 is compared with
            // cfgMaxOwnItemNumLimit.
            if( maxItemNum + ( extItemData.extension_num * shopItem.itemNum ) > MasterDataManager.instance.cfgMaxOwnItemNumLimit ) {
                return false;
            }
        }
        // 合体枠アイテム
        else if( itemID == CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM ) {

            // The +1 counts the base slot, e.g. 2 extensions give 3; buying 1 checks 4 against
            // cfgMaxDispatchMatsuNumLimit.
            int nowHaveDispatchNum = GameDataManager.instance.dispatchMatsuExtNum + 1;

            // 現在の合体枠数に購入による合体敵数が上限を超えてしまう場合
            if( nowHaveDispatchNum + shopItem.itemNum > MasterDataManager.instance.cfgMaxDispatchMatsuNumLimit ) {
                return false;
            }
        }

        return true;
    }
    /// アイテム数が増加する系のアイテムのタイプかどうか
    private bool IsIncreaseType(int itemID)
    {
        bool isIncreaseType = false;
        isIncreaseType = isIncreaseType || itemID == CommonDefaines.ITEM_ID_COIN;
        isIncreaseType = isIncreaseType || itemID == CommonDefaines.ITEM_ID_GACHA_TICKET;
        isIncreaseType = isIncreaseType || itemID == CommonDefaines.ITEM_ID_EXT_MAX_ITEM_NUM;
        isIncreaseType = isIncreaseType || itemID == CommonDefaines.ITEM_ID_EXT_DISPATCH_NUM;
        isIncreaseType = isIncreaseType || itemID >= CommonDefaines.ITEM_ID_EVENT_ITEM_START && itemID <= CommonDefaines.ITEM_ID_EVENT_ITEM_START;
        // Negated, so this returns true when itemID matches none of the checks above.
        return !isIncreaseType;
    }

    /// アイテムの購入.
    private void BuyItem()
    {
        AudioManager.instance.PlaySe( SeId.SYS_DECIDE );

        // Uses the selection stored by OpenBuyWindow.
        var shopItem = m_ShopItemList[m_SelectShopItemID];
        if (shopItem.isCoin)
        {
            // Compares with the cached, clamped coin count held in m_HaveCoin.
            if (m_HaveCoin >= shopItem.price)
            {
                NetworkIndicator.instance.Disp();

                var req = new ReqShopGetShopItem();
                req.shop_item_id = shopItem.id;
                NetworkManager.instance.Request<ResShopGetShopItem>("shop/get_shop_item", req, ResponseShopGetShopItem);
            }
            else
            {
				m_DispBuyWindow.onClosed = () =>
				{
					var dialog = CommonObject.instance.CreateSystemDialogOk();
					dialog.SetText(ERROR_MESSAGE_COIN_IS_MISSING);
					dialog.Open();
				};
				CloseBuyWindow();
			}
        }
        else
        {
            NetworkIndicator.instance.Disp();
            // The matching product is found by shop id; the store then calls OnPurchaseSuccess or
            // OnPurchaseFailure.
            var shopProductData = m_ShopProductList.Find(x => x.id == shopItem.id);
            PurchaseManager.instance.BuyProduct(shopProductData.common_id, OnPurchaseSuccess, OnPurchaseFailure);
        }
    }

    /// アイテムの購入成功.
    private void OnPurchaseSuccess(ReceiptData data)
    {
        // Sends the store receipt for the selected product to the server; the indicator shown in
        // BuyItem stays up until ResponseMonetizeBuyProduct hides it.
        var shopItem = m_ShopItemList[m_SelectShopItemID];

        var req = new ReqMonetizeBuyProduct();
        req.product_id = shopItem.id;
        req.receipt = data.receipt;
        NetworkManager.instance.Request<ResMonetizeBuyProduct>("monetize/buy_product", req, ResponseMonetizeBuyProduct);
    }
    /// アイテムの購入失敗.
    private void OnPurchaseFailure(string productId, UnityEngine.Purchasing.PurchaseFailureReason reason)
    {
        NetworkIndicator.instance.Undisp(() =>
        {
            // OnPurchaseSuccess内でNetworkIndicator.Undispが呼ばれるとID_NETWORK_INDICATORの多重挿入で処理が停止してしまうので、失敗のときだけ待ち解除する
            if (reason != UnityEngine.Purchasing.PurchaseFailureReason.UserCancelled)
            {
                // A user cancellation just closes the window; any other failure reason shows the
                // monetize error after closing.
                m_DispBuyWindow.onClosed = () =>
                {
                    var dialog = CommonObject.instance.CreateSystemDialogOk();
                    dialog.SetText(ERROR_MESSAGE_MONETIZE);
                    dialog.Open();
                };
            }
            CloseBuyWindow();
        });
    }

    /// アイテムの購入.
    private void ResponseMonetizeBuyProduct(NetworkClient.Result result, string error, ResMonetizeBuyProduct res)
    {
        // Closes the buy window in every case; on success it first sets onClosed to open the
        // confirmation window and refresh the coin display.
        NetworkIndicator.instance.Undisp(() =>
        {
            if (result != NetworkClient.Result.Success)
            {
                Debug.LogError("Error：" + error);
            }

            // 操作が終わるまで消さないでおく
            if (res.err_no == 0)
            {
                var shopItem = m_ShopItemList[m_SelectShopItemID];
                GameDataManager.instance.SetOwnItemData(res.own_item);
                // m_HaveItemNum grows only for items that count toward the cap, keeping
                // IsBuyable's count current without reloading.
                if (IsIncreaseType(res.own_item.item_id))
                {
                    m_HaveItemNum += res.own_item.add_num;
                }
				
				m_DispBuyWindow.onClosed = () =>
				{
					OpenConfirmWindow();
					UpdateHaveCoinNum(GameDataManager.instance.coin);
				};

                var shopProductData = m_ShopProductList.Find(x => x.id == shopItem.id);
                // The pending store purchase is confirmed only after the server accepted the
                // receipt (err_no 0).
                PurchaseManager.instance.ConfirmPendingPurchase(shopProductData.common_id);                
            }
            
            CloseBuyWindow();
        });
    }

    /// アイテムの購入で使用するコインを所持コインから消費.
    private void ResponseShopGetShopItem(NetworkClient.Result result, string error, ResShopGetShopItem res)
    {
       // Handles the coin purchase result; on err_no 0 the owned item, DTX list and coin count are
       // replaced with the server's values before the window closes.
       NetworkIndicator.instance.Undisp(() =>
       {
            if (result != NetworkClient.Result.Success)
           {
               Debug.LogError("Error：" + error);
           }

           // エラーでも閉じておく
           if (res.err_no == 0)
           {
               GameDataManager.instance.SetOwnItemData(res.own_item);
               GameDataManager.instance.SetOwnDtxDataList(res.own_dtxs,false);
               GameDataManager.instance.coin = res.coin;
               if (IsIncreaseType(res.own_item.item_id))
               {
                    m_HaveItemNum += res.own_item.add_num;
               }
               
               m_DispBuyWindow.onClosed = () =>
               {
                   OpenConfirmWindow();
                   // The server's coin value is clamped and replaces the cached count.
                   UpdateHaveCoinNum(res.coin);
               };
           }

           CloseBuyWindow();
       });
    }

    /// <summary>
    /// Replays saved receipts one at a time. Each reply confirms and removes its receipt, then
    /// either moves on at once (receipt already used) or shows the confirmation window and
    /// continues when it closes; the chain ends when GetRestoreReceipt returns null.
    /// </summary>
    void RestoreProduct()
    {
        ReceiptData receiptData = GameDataManager.instance.GetRestoreReceipt();
        if (receiptData == null) return;

        Debug.Log("Restore product : " + receiptData.productId);
        NetworkIndicator.instance.Disp();

        ProductData productData = MasterDataManager.instance.GetProductData(receiptData.productId);
        string productCommonID = receiptData.productId;
        string productName = productData.name;

        var req = new ReqMonetizeBuyProduct();
        req.product_id = productData.id;
        req.receipt = receiptData.receipt;
        NetworkManager.instance.Request("monetize/buy_product", req, (NetworkClient.Result result, string error, ResMonetizeBuyProduct res) =>
        {
            // 確定してリストから取り除く
            PurchaseManager.instance.ConfirmPendingPurchase(productCommonID);
            // Removed before the next RestoreProduct call, so the same receipt is not fetched
            // again.
            GameDataManager.instance.RemoveRestoreReceipt(productCommonID);

            // すでに処理済みのレシートだった場合は次へ移行
            if (res.err_no == NetworkCode.API_CODE_RECEIPT_ALREADY_USED)
            {
                Debug.Log("Restore product Receipt already used : " + productCommonID);
                NetworkIndicator.instance.Undisp();
                RestoreProduct();
            }
            else
            {
                Debug.Log("Restore product Success : " + productCommonID);
                NetworkIndicator.instance.Undisp(() =>
                {
                    GameDataManager.instance.SetOwnItemData(res.own_item);
                    OpenConfirmWindow(res.own_item.item_id, productName, () =>
                    {
                        RestoreProduct();
                    });
                    UpdateHaveCoinNum(GameDataManager.instance.coin);
                });
            }
        });
    }

    /// 購入ウィンドウを閉じる
    private void CloseBuyWindow()
    {
        // Callers set onClosed before this call to chain the follow-up dialog or window.
        m_DispBuyWindow.Close();
    }

    /// 説明ウィンドウの表示
    private void OpenConfirmWindow(int itemId, string itemName, Action onClosed = null)
    {
        // Built and initialized once; later calls reuse the instance and replace only onClosed.
        if (m_DispConfirmWindow == null)
        {
            m_DispConfirmWindow = Instantiate<ShopConfirmWindow>(m_ConfirmWindow);
            m_DispConfirmWindow.Init(itemId, itemName);
        }

        // A null argument clears any earlier handler, so the parameterless overload leaves no
        // callback.
        m_DispConfirmWindow.onClosed = onClosed;
        m_DispConfirmWindow.Open();
    }
    /// 説明ウィンドウの表示
    private void OpenConfirmWindow()
    {
        // Shows the selected row's item ID and name.
        OpenConfirmWindow(m_ShopItemList[m_SelectShopItemID].itemID, m_ShopItemList[m_SelectShopItemID].name);
    }

    /// 説明ウィンドウを閉じる
    private void CloseConfirmWindow()
    {
        m_DispBuyWindow.Close();
    }

    /// 所持コイン数の表示を更新する
    private void UpdateHaveCoinNum(int haveCoin)
    {
        // e.g. 1,234,567 becomes 999999 in both labels and in m_HaveCoin.
        haveCoin = haveCoin < COIN_MAX_COUNT ? haveCoin : COIN_MAX_COUNT;
        HaveCoinNumShadow.text = haveCoin.ToString();
        HaveCoinNum.text = haveCoin.ToString();
        m_HaveCoin = haveCoin;
    }

    /// 破棄
    private void OnDestroy() {
        // Both fields are null after a finished build, so only a build still in progress is
        // stopped.
        if( m_CoCreateNode != null ) {
            StopCoroutine( m_CoCreateNode );
            m_CoCreateNode = null;
        }

        if( m_CoCreateNodeList != null ) {
            StopCoroutine( m_CoCreateNodeList );
            m_CoCreateNodeList = null;
        }
    }
}
