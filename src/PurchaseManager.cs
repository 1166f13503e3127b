/*
 * Wraps Unity IAP for the game. Products are registered with AddProduct; Initialize then passes
 * them to a ConfigurationBuilder and starts UnityPurchasing with this object as the store
 * listener, and OnInitialized or OnInitializeFailed reports back once through one-shot delegates.
 * Each product keeps its own state: BuyProduct moves it from None to Purchasing, ProcessPurchase
 * to Pending, and ConfirmPendingPurchase or OnPurchaseFailed back to None. ProcessPurchase returns
 * Pending on every path, so no transaction finishes until ConfirmPendingPurchase is called.
 * Purchases delivered while no BuyProduct is in progress go to onRestorePurchases.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using calvonor;
using soltazo;

/// <summary>
/// 購入管理クラス
/// </summary>
public class PurchaseManager : Singleton<PurchaseManager> , IStoreListener
{
    /// <summary>商品情報</summary>
    private class ProductInfo
    {
        /// <summary>商品ID</summary>
        public string id;
        /// <summary>商品タイプ</summary>
        public ProductType type;
        /// <summary>ストアごとの商品ID</summary>
        public IDs storeSpecificId = new IDs();
        /// <summary>状態</summary>
        public State state = State.None;
        /// <summary>購入成功時デリゲート</summary>
        public PurchaseSuccessDelegate onPurchaseSuccess = null;
        /// <summary>購入失敗時デリゲート</summary>
        public PurchaseFailureDelegate onPurchaseFailure = null;

        /// <summary>状態</summary>
        public enum State
        {
            /// <summary>無し</summary>
            None = 0,
            /// <summary>購入中</summary>
            Purchasing,
            /// <summary>保留中</summary>
            Pending,
        }
    }


    /// <summary>状態状態</summary>
    public enum State
    {
        /// <summary>無し</summary>
        None = 0,
        /// <summary>セットアップ中</summary>
        Initializeing,
        /// <summary>セットが完了</summary>
        Initialized,
    }


    /// <summary>状態</summary>
    private State m_State = State.None;
    /// <summary>状態</summary>
    public State state { get { return m_State; } }
    /// <summary>セットアップが完了しているか</summary>
    public bool isInitialized { get { return m_State == State.Initialized; } }


    /// <summary>購入系コントローラー</summary>
    private IStoreController m_StoreController;
    /// <summary>拡張管理</summary>
    private IExtensionProvider m_StoreExtensionProvider;

    /// <summary>Productリスト</summary>
    private Dictionary<string, ProductInfo> m_ProductInfoList = new Dictionary<string, ProductInfo>();

    /// <summary>初期化完了時デリゲート</summary>
    public System.Action onInitialized = null;
    /// <summary>初期化失敗時デリゲート</summary>
    public System.Action<InitializationFailureReason> onInitializeFailed = null;
    /// <summary>リストア時の購入成功デリゲート</summary>
    public PurchaseSuccessDelegate onRestorePurchases = null;


    /// <summary>
    /// 商品リストに追加
    /// </summary>
    /// <param name="productId">商品ID</param>
    /// <param name="type">商品タイプ</param>
    /// <param name="storeName">ストア名</param>
    /// <param name="storeProductId">ストア商品ID</param>
    /// <returns>成功:true / 失敗:false</returns>
    public bool AddProduct(string productId, ProductType type, string storeName, string storeProductId)
    {
        // 商品情報取得
        ProductInfo productInfo = GetProductInfo(productId);

        // まだ登録されていない場合
        if (productInfo == null) {
            // The first registration fixes the product type, and later calls must pass the same
            // type. Example: adding id X with store ids a and then b returns true both times and X
            // keeps both ids; adding a again returns false.
            productInfo = new ProductInfo();
            productInfo.id = productId;
            productInfo.type = type;
            productInfo.storeSpecificId.Add(storeProductId, storeName);
            m_ProductInfoList.Add(productId, productInfo);
            return true;
        }

        // タイプが違う場合は失敗
        if (productInfo.type != type) { return false; }

        // Key重複チェック
        foreach (KeyValuePair<string, string> item in productInfo.storeSpecificId) {
            // Only the store product id is compared, so a repeated storeProductId is rejected even
            // under a different storeName.
            if (item.Key == storeProductId) {
                // Key重複発生時
                return false;
            }
        }

        // ストアごとの商品IDを追加
        productInfo.storeSpecificId.Add(storeProductId, storeName);

        return true;
    }

    /// <summary>
    /// Returns null for an id never passed to AddProduct. ProcessPurchase and OnPurchaseFailed use
    /// that null to ignore unregistered products.
    /// </summary>
    private ProductInfo GetProductInfo(string productId)
    {
        ProductInfo value = null;
        if (m_ProductInfoList.TryGetValue(productId, out value)) { return value; }
        return null;
    }

    /// <summary>
    /// ストア初期化
    /// </summary>
    public void Initialize()
    {
        // Runs only from None. A call made while initializing, or after success, does nothing.
        // OnInitializeFailed resets the state to None, so Initialize can be retried, and products
        // added since the last attempt are then included.
        if (m_State != State.None) { return; }

        m_State = State.Initializeing;

        var module = StandardPurchasingModule.Instance();
        // This setting affects only Unity IAP's fake store, which is used where no real store is
        // available, such as the editor.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // 商品一覧を登録
        foreach (KeyValuePair<string, ProductInfo> item in m_ProductInfoList) {
            ProductInfo productInfo = item.Value;
            builder.AddProduct(productInfo.id, productInfo.type, productInfo.storeSpecificId);
        }

        // The result arrives asynchronously in OnInitialized or OnInitializeFailed, and BuyProduct
        // and RestorePurchases refuse to work until success.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// セットアップが完了した時によばれるイベント
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        m_State = State.Initialized;

        if (onInitialized != null) { onInitialized(); }
        // Both delegates are cleared after either outcome, so callers must assign them again
        // before each Initialize.
        onInitialized = null;
        onInitializeFailed = null;
    }

    /// <summary>
    /// セットアップが失敗したときによばれるイベント
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log(string.Format("OnInitializeFailed InitializationFailureReason:{0}", error));

        m_State = State.None;
        if (onInitializeFailed != null) { onInitializeFailed(error); }
        onInitialized = null;
        onInitializeFailed = null;
    }

    public Product GetProduct(string productId)
    {
        // Returns null until initialization succeeds, because the controller is set only in
        // OnInitialized.
        if (m_StoreController == null) { return null; }
        return m_StoreController.products.WithID(productId);
    }

    /// <summary>
    /// アイテム購入
    /// </summary>
    /// <param name="productId">アイテムのID</param>
    /// <param name="onSuccess">成功時用</param>
    /// <param name="onFailure">失敗時用</param>
    public void BuyProduct(string productId, PurchaseSuccessDelegate onSuccess, PurchaseFailureDelegate onFailure)
    {
        // Every path that does not start a purchase calls onFailure directly, so onFailure must be
        // non-null. Any exception is reported as DuplicateTransaction.
        try
        {
            // 商品情報を取得
            ProductInfo productInfo = GetProductInfo(productId);
            // Only one purchase per product at a time. A product still Purchasing, or still
            // Pending because ConfirmPendingPurchase has not run, fails with
            // ExistingPurchasePending.
            if (productInfo.state != ProductInfo.State.None) { onFailure(productId, PurchaseFailureReason.ExistingPurchasePending); return; }


            // 初期化が完了しているか
            if (isInitialized)
            {
                var product = m_StoreController.products.WithID(productId);

                // 購入可能かどうかチェック
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}' - '{1}'", product.definition.id, product.definition.storeSpecificId));
                    // The delegates are stored on the product so that the asynchronous
                    // ProcessPurchase or OnPurchaseFailed can find them by product id.
                    productInfo.state = ProductInfo.State.Purchasing;
                    productInfo.onPurchaseSuccess = onSuccess;
                    productInfo.onPurchaseFailure = onFailure;
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    onFailure(productId, PurchaseFailureReason.ProductUnavailable);
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
                onFailure(productId, PurchaseFailureReason.PurchasingUnavailable);
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
            onFailure(productId, PurchaseFailureReason.DuplicateTransaction);
        }
    }

    /// <summary>
    /// 決済が成功したときによばれる
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // 商品情報を取得
        ProductInfo productInfo = GetProductInfo(args.purchasedProduct.definition.id);
        // Unregistered products are left unfinished and nothing is reported.
        if (productInfo == null) { return PurchaseProcessingResult.Pending; }

        // 通常の購入時
        if (productInfo.state == ProductInfo.State.Purchasing)
        {
            // Purchasing means BuyProduct started this purchase, so its own success delegate
            // receives the ReceiptData.
            productInfo.state = ProductInfo.State.Pending;
            if (productInfo.onPurchaseSuccess != null)
            {
                productInfo.onPurchaseSuccess(new ReceiptData(args.purchasedProduct.definition.id, args.purchasedProduct.receipt, args.purchasedProduct.transactionID));
            }
        }
        // リストアの時
        else
        {
            // Any other state means the store delivered a transaction while no BuyProduct was in
            // progress, such as a restored purchase. It goes to the shared onRestorePurchases
            // delegate.
            productInfo.state = ProductInfo.State.Pending;
            if (onRestorePurchases != null)
            {
                onRestorePurchases(new ReceiptData(args.purchasedProduct.definition.id, args.purchasedProduct.receipt, args.purchasedProduct.transactionID));
            }
        }

        productInfo.onPurchaseSuccess = null;
        productInfo.onPurchaseFailure = null;

        // Returning Pending makes Unity IAP keep the transaction unfinished, so it is delivered
        // again on a later initialization until ConfirmPendingPurchase finishes it.
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// 決済が失敗したときによばれる
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // 商品情報を取得
        ProductInfo productInfo = GetProductInfo(product.definition.id);
        if (productInfo == null) { return; }
        // Resetting to None lets BuyProduct accept a retry of the same product.
        productInfo.state = ProductInfo.State.None;

        if (productInfo.onPurchaseFailure != null)
        {
            productInfo.onPurchaseFailure(product.definition.id, failureReason);
        }

        productInfo.onPurchaseSuccess = null;
        productInfo.onPurchaseFailure = null;
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void ConfirmPendingPurchase(string productId)
    {
        // The store controller is used without a check, so this must be called only after
        // initialization has succeeded.
        Product product = m_StoreController.products.WithID(productId);
        m_StoreController.ConfirmPendingPurchase(product);

        ProductInfo productInfo = GetProductInfo(productId);
        // Only a Pending product returns to None, which lets the next BuyProduct for that id
        // through.
        if (productInfo != null && productInfo.state == ProductInfo.State.Pending)
        {
            productInfo.state = ProductInfo.State.None;
        }
    }

    /// <summary>
    /// リストア処理を実行　OS標準の購入履歴を取得する
    /// </summary>
    public void RestorePurchases()
    {
        if (!isInitialized)
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore is attempted only on the IPhonePlayer and OSXPlayer runtimes; on any other
        // platform it just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Restored transactions arrive through ProcessPurchase, while this callback only logs
            // the result.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
}
