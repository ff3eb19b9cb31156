/*
 * Wraps Unity IAP for consumable coin products. InitializeTALRORA registers every ProductList row,
 * and OnInitialized stores the controller in static fields. BuyProduct records which product the
 * player is buying and starts the store flow. ProcessPurchase queues each delivered purchase as
 * pending and answers Pending, so the store keeps it open. SendReceipt splits the receipt into the
 * fields of a PurchaseLogic request. When the server accepts, OnReceiptAccepted removes the
 * pending entry, confirms it with the store, reports the payment and notifies the listener.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using TALRORA;

/// <summary>
/// Unity IAP のラッパー
/// 商品は CSVManager の ProductList から ProductInformation で登録する。
/// ストアで支払いが済んだ購入はレシートをサーバー（charge/update_coin）で検証してもらい、
/// 成功したら購入を確定して Adjust に送り、unityAction(成功, 情報, 商品) で画面に知らせる。
/// サーバーの確認前に中断された購入は保留として残り、ショップを開いたときに復元（再送）する。
/// </summary>
public class Purchaser : SingleMonoBehaviour<Purchaser>, IStoreListener
{
    /// <summary>
    /// Set only in OnInitialized; IsInitialized needs both this and the extension provider to be
    /// non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    // ストアのリスナーは初期化時のインスタンスのまま（再起動で Managers が作り直されても）なので、状態は static に持つ
    private static UnityAction<bool, string, Product> s_UnityAction;
    // サーバーで確認できていない購入
    private static List<Product> pendingProducts = new List<Product>();
    // ユーザー操作で購入中の商品ID
    private static string purchasingProductId;

    /// <summary>
    /// Backed by a static field, so a listener set through any instance replaces the previous one
    /// and receives every later Notify.
    /// </summary>
    public UnityAction<bool, string, Product> unityAction
    {
        get { return s_UnityAction; }
        set { s_UnityAction = value; }
    }

    public static bool IsInitialized
    {
        get { return m_StoreController != null && m_StoreExtensionProvider != null; }
    }

    public IStoreController storeController
    {
        get { return m_StoreController; }
    }

    /// <summary>
    /// 初期化（サインイン後に呼ぶ）
    /// </summary>
    public void InitializeTALRORA()
    {
        // Once OnInitialized has stored the controller, later calls do nothing.
        if (IsInitialized)
        {
            return;
        }
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Each row becomes a consumable product whose id, type and ids come from
        // ProductInformation.
        foreach (var product in CSVManager.Ins.ProductList)
        {
            var information = new ProductInformation().Init(product.product_id, ProductType.Consumable);
            builder.AddProduct(information.productId, information.productType, information.ids);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// 購入開始。開始できなければ false
    /// </summary>
    public bool BuyProduct(string productId)
    {
        if (!IsInitialized)
        {
            return false;
        }
        // WithID gives null for an unknown id; both failure paths return false before
        // purchasingProductId is touched.
        Product product = m_StoreController.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            return false;
        }
        // Recorded before InitiatePurchase so that ProcessPurchase can tell this purchase apart
        // from unfinished ones the store delivers at startup.
        purchasingProductId = productId;
        m_StoreController.InitiatePurchase(product);
        return true;
    }

    /// <summary>
    /// 中断された（サーバー未確認の）購入があるか
    /// </summary>
    public bool CheckRestoreProduct()
    {
        return IsInitialized && pendingProducts.Count > 0;
    }

    /// <summary>
    /// 中断された購入をサーバーへ再送する。送れなければ false
    /// </summary>
    public bool RestoreProducts()
    {
        if (!CheckRestoreProduct())
        {
            return false;
        }
        // Only the first pending product is resent per call. With two pending, a successful send
        // removes index 0, and the next call sends the other.
        return SendReceipt(pendingProducts[0]);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP initialize failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Product product = args.purchasedProduct;
        // Matches on product id and transaction id, so a purchase the store delivers again is not
        // queued twice.
        if (!pendingProducts.Exists(_p => _p.definition.id == product.definition.id && _p.transactionID == product.transactionID))
        {
            pendingProducts.Add(product);
        }
        // ユーザーが購入した商品はすぐ検証に回す。起動時に届いた未完了の購入は復元を待つ
        if (purchasingProductId == product.definition.id)
        {
            // Cleared before sending, so a later delivery of the same id waits for restore instead
            // of being sent again.
            purchasingProductId = null;
            // On false (no receipt or an unparsable one) the product stays pending, so
            // RestoreProducts can retry it.
            if (!SendReceipt(product))
            {
                Notify(false, "receipt error", product);
            }
        }
        // サーバーの確認後に ConfirmPendingPurchase する
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Cleared so that a later delivery of this id is not taken as the player's purchase.
        purchasingProductId = null;
        Notify(false, failureReason.ToString(), product);
    }

    /// <summary>
    /// レシートを取り出して charge/update_coin に送る
    /// </summary>
    private bool SendReceipt(Product product)
    {
        if (product == null || !product.hasReceipt)
        {
            return false;
        }
        // A single PurchaseLogic on the singleton's GameObject serves every send, and each call
        // overwrites its fields and callbacks.
        PurchaseLogic purchaseLogic = Ins.gameObject.GetOrAddComponent<PurchaseLogic>();
        try
        {
            // Unity IAP のレシート：{"Store":..., "TransactionID":..., "Payload":...}
            JsonData receipt = JsonMapper.ToObject(product.receipt);
            // Missing keys become empty strings; an empty store falls through to the iOS branch.
            string store = receipt.ContainsKey("Store") ? (string)receipt["Store"] : string.Empty;
            string payload = receipt.ContainsKey("Payload") ? (string)receipt["Payload"] : string.Empty;
            purchaseLogic.currency = product.metadata.isoCurrencyCode;
            purchaseLogic.product_id = product.definition.id;
            // All three receipt fields are reset first so values from an earlier send cannot leak,
            // because only one branch fills them.
            purchaseLogic.signed_data = string.Empty;
            purchaseLogic.signature = string.Empty;
            purchaseLogic.receipt = string.Empty;
            if (store == GooglePlay.Name)
            {
                // Android：Payload は {"json":..., "signature":...}
                JsonData androidPayload = JsonMapper.ToObject(payload);
                purchaseLogic.signed_data = (string)androidPayload["json"];
                purchaseLogic.signature = (string)androidPayload["signature"];
            }
            else
            {
                // iOS：Payload は Base64 のレシート
                purchaseLogic.receipt = payload;
            }
        }
        catch (System.Exception e)
        {
            // Any parse or cast failure returns false and no request is sent.
            Debug.LogWarning("receipt parse error: " + e.Message);
            return false;
        }
        // The callbacks capture this product, so the success or error belongs to the purchase
        // being sent.
        purchaseLogic.complete = () => OnReceiptAccepted(product);
        purchaseLogic.error = _message => Notify(false, _message, product);
        purchaseLogic.SendAPI();
        return true;
    }

    private void OnReceiptAccepted(Product product)
    {
        // Removes the entry by the same id and transaction match used when queuing.
        pendingProducts.RemoveAll(_p => _p.definition.id == product.definition.id && _p.transactionID == product.transactionID);
        // Confirmed only after the server accepted it; until then the store keeps the purchase
        // unfinished and redelivers it.
        m_StoreController.ConfirmPendingPurchase(product);

        MProductCSVStructure productModel = CSVManager.Ins.ProductList.Find(_model => _model.product_id == product.definition.id);
        // Uses the CSV yen amount when the product is found; otherwise the localized price
        // truncated to int, so 120.5 becomes 120.
        AdjustTrackPoint.Payment(productModel != null ? productModel.jpy_amount : (int)product.metadata.localizedPrice);
        Notify(true, product.definition.id, product);
    }

    /// <summary>
    /// With no listener set, the result is dropped.
    /// </summary>
    private static void Notify(bool isSuccess, string info, Product product)
    {
        if (s_UnityAction != null)
        {
            s_UnityAction(isSuccess, info, product);
        }
    }
}
