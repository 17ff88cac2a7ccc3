/*
 * Turns the Google Play in-app billing plugin's events into a callback-per-call API. The
 * constructor subscribes to the plugin events once. Each public call stores its success and
 * failure delegates in fields and then starts the plugin operation. When an event fires, its
 * handler converts Google types into ProductInfo or PurchaseInfo and calls the stored delegate.
 * Only the latest delegates per operation are kept, so overlapping calls of one kind all report to
 * the last caller. GetProduct also caches owned purchases for GetPurchasedProductList. Dispose
 * unsubscribes and unbinds the billing service.
 */
using System.Collections.Generic;

public class PurchaseManagerPQ
{
    public delegate void OnSuccessInit();
    public delegate void OnFailedInit(string error);
    public delegate void OnSuccessGetProduct(List<ProductInfo> info);
    public delegate void OnFailedGetProduct(string error);
    public delegate void OnSuccessPurchase(PurchaseInfo purchase);
    public delegate void OnFailedPurchase(string error, int response);
    public delegate void OnSuccessGetPurchasedList(List<PurchaseInfo> purchasedList);
    public delegate void OnFailedGetPurchasedList(string error);
    public delegate void OnSuccessConsume(PurchaseInfo purchase);
    public delegate void OnFailedConsume(string error);

    //コールバック呼び出し用privateデリゲート
    private OnSuccessInit _successInit;
    /// <summary>
    /// Each pair is overwritten by the next call of the same operation.
    /// </summary>
    private OnFailedInit _failedInit;
    private OnSuccessGetProduct _successGetProduct;
    private OnFailedGetProduct _failedGetProduct;
    private OnSuccessPurchase _successPurchase;
    private OnFailedPurchase _failedPurchase;

    private OnSuccessGetPurchasedList _successGetPurchasedList;
    private OnFailedGetPurchasedList _failedGetPurchasedList;

    private OnSuccessConsume _successConsume;
    private OnFailedConsume _failedConsume;

    /// <summary>
    /// Filled only by successGetProduct; it stays null until a product query succeeds.
    /// </summary>
    private List<PurchaseInfo> purchasedPruductList;

    public PurchaseManagerPQ()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent += successInit;
        GoogleIABManager.billingNotSupportedEvent += failedInit;

        GoogleIABManager.queryInventorySucceededEvent += successGetProduct;
        GoogleIABManager.queryInventoryFailedEvent += failedGetProduct;

        GoogleIABManager.purchaseSucceededEvent += successPurchase;
        GoogleIABManager.purchaseFailedEvent += failedPurchase;

        GoogleIABManager.consumePurchaseSucceededEvent += successConsume;
        GoogleIABManager.consumePurchaseFailedEvent += failedConsume;
    }

    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
        GoogleIABManager.billingSupportedEvent -= successInit;
        GoogleIABManager.billingNotSupportedEvent -= failedInit;

        GoogleIABManager.queryInventorySucceededEvent -= successGetProduct;
        GoogleIABManager.queryInventoryFailedEvent -= failedGetProduct;

        GoogleIABManager.purchaseSucceededEvent -= successPurchase;
        GoogleIABManager.purchaseFailedEvent -= failedPurchase;

        GoogleIABManager.consumePurchaseSucceededEvent -= successConsume;
        GoogleIABManager.consumePurchaseFailedEvent -= failedConsume;

        GoogleIAB.unbindService();
    }

    /// <summary>
    /// Init
    /// </summary>
    /// <param name="googlePlayLicenseKey">Google Play API license key</param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    public void Init(string googlePlayLicenseKey, OnSuccessInit onSuccess, OnFailedInit onFail)
    {
        _successInit = onSuccess;
        _failedInit = onFail;
        // The result arrives later through billingSupportedEvent or billingNotSupportedEvent.
        GoogleIAB.init(googlePlayLicenseKey);
    }
    private void successInit()
    {
        // The handlers call the stored delegates without checking them, so each operation's
        // delegates must be set before its event fires.
        _successInit();
    }
    private void failedInit(string error)
    {
        _failedInit(error);
    }

    /// <summary>
    /// 商品情報を取りに行く
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    public void GetProduct(string[] productID, OnSuccessGetProduct onSuccess, OnFailedGetProduct onFail)
    {
        _successGetProduct = onSuccess;
        _failedGetProduct = onFail;
        GoogleIAB.queryInventory(productID);
    }
    private void successGetProduct(List<GooglePurchase> purchase, List<GoogleSkuInfo> info)
    {
        // Each successful query replaces the cached purchase list completely.
        purchasedPruductList = new List<PurchaseInfo>();
        foreach (GooglePurchase purchaseItem in purchase)
        {
            purchasedPruductList.Add(new PurchaseInfo(purchaseItem));
        }

        List<ProductInfo> productList = new List<ProductInfo>();
        foreach (GoogleSkuInfo infoSKU in info)
        {
            productList.Add(new ProductInfo(infoSKU));
        }

        // Product details go to the caller, while the owned purchases are only cached.
        _successGetProduct(productList);
    }
    private void failedGetProduct(string error)
    {
        _failedGetProduct(error);
    }

    /// <summary>
    /// 商品購入
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="onSucess"></param>
    /// <param name="onFail"></param>
    public void PurchaseProduct(string productID, OnSuccessPurchase onSucess, OnFailedPurchase onFail)
    {
        _successPurchase = onSucess;
        _failedPurchase = onFail;
        // The outcome arrives through purchaseSucceededEvent or purchaseFailedEvent.
        GoogleIAB.purchaseProduct(productID);
    }
    private void successPurchase(GooglePurchase purchase)
    {
        _successPurchase(new PurchaseInfo(purchase));
    }
    private void failedPurchase(string error, int response)
    {
        _failedPurchase(error, response);
    }

    /// <summary>
    /// 購入済み商品のリスト
    /// </summary>
    public void GetPurchasedProductList(OnSuccessGetPurchasedList onSuccess, OnFailedGetPurchasedList onFail)
    {
        _successGetPurchasedList = onSuccess;
        _failedGetPurchasedList = onFail;
        // Answered at once from the cache, with the callback invoked before the method returns.
        if (purchasedPruductList != null)
        {
            successGetPurchasedProductList(purchasedPruductList);
        }
        else
        {
            // Reached when no product query has succeeded yet.
            _failedGetPurchasedList("購入済み商品の取得に失敗しました");
        }
    }
    private void successGetPurchasedProductList(List<PurchaseInfo> info)
    {
        _successGetPurchasedList(info);
    }
    private void failedGetPurchasedProductList(string error)
    {
        _failedGetPurchasedList(error);
    }

    /// <summary>
    /// 商品消費
    /// </summary>
    /// <param name="productID"></param>
    /// <param name="onSuccess"></param>
    /// <param name="onFail"></param>
    public void ConsumeProduct(string productID, OnSuccessConsume onSuccess, OnFailedConsume onFail)
    {
        _successConsume = onSuccess;
        _failedConsume = onFail;
        // The outcome arrives through consumePurchaseSucceededEvent or consumePurchaseFailedEvent.
        GoogleIAB.consumeProduct(productID);
    }
    private void successConsume(GooglePurchase purchase)
    {
        _successConsume(new PurchaseInfo(purchase));
    }
    private void failedConsume(string error)
    {
        _failedConsume(error);
    }

    /// <summary>
    /// 商品購入復元
    /// </summary>
    /// <param name="onSucess"></param>
    /// <param name="onFail"></param>
    public void RestoreProduct(OnSuccessPurchase onSucess, OnFailedPurchase onFail)
    {
        //何もしない
    }
}

/// <summary>
/// 商品情報
/// </summary>
public class ProductInfo
{
    public string productID;     //商品ID
    public string title;         //商品名
    public string price;         //商品価格（ローカライズ済み）
    public string description;   //商品説明
    /// <summary>
    /// Keeps the source SKU object along with the copied fields.
    /// </summary>
    public GoogleSkuInfo googleSkuInfo;

    /// <summary>
    /// Andoroid 用
    /// </summary>
    /// <param name="info"></param>
    public ProductInfo(GoogleSkuInfo info)
    {
        googleSkuInfo = info;
        productID = info.productId;
        title = info.title;
        price = info.price;
        description = info.description;
    }
}

/// <summary>
/// 商品購入に関する情報
/// </summary>
public class PurchaseInfo
{
    public string productID;    //商品ID
    public string orderID;      //オーダーID
    /// <summary>
    /// Keeps the source purchase object along with the copied IDs.
    /// </summary>
    public GooglePurchase googlePurchase;

    /// <summary>
    /// Andoroid 用
    /// </summary>
    /// <param name="purchase"></param>
    public PurchaseInfo(GooglePurchase purchase)
    {
        googlePurchase = purchase;
        productID = purchase.productId;
        orderID = purchase.orderId;
    }
    /// <summary>
    /// Leaves every field null.
    /// </summary>
    public PurchaseInfo()
    {

    }
}
