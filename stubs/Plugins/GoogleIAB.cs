// Stand-in for Prime31's Google IAB plugin (Android billing): a local store where nothing is paid unless a test says so.
using System;
using System.Collections.Generic;

public static class GoogleIAB
{
    private static readonly HashSet<string> paid = new HashSet<string>();
    private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();
    private static int orderCount;

    public static void init(string publicKey)
    {
        Console.WriteLine("GoogleIAB.init");
        GoogleIABManager.billingSupported();
    }

    public static void unbindService()
    {
        Console.WriteLine("GoogleIAB.unbindService");
    }

    public static void queryInventory(string[] skus)
    {
        Console.WriteLine("GoogleIAB.queryInventory(" + string.Join(", ", skus) + ")");
        List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
        foreach (string sku in skus)
        {
            skuInfos.Add(new GoogleSkuInfo(sku, sku, "$0.99", "Stand-in product " + sku));
        }
        GoogleIABManager.queryInventorySucceeded(new List<GooglePurchase>(owned), skuInfos);
    }

    public static void purchaseProduct(string sku)
    {
        Console.WriteLine("GoogleIAB.purchaseProduct(" + sku + ")");
        if (!paid.Remove(sku))
        {
            GoogleIABManager.purchaseFailed("User canceled: not paid", 1);
            return;
        }
        orderCount++;
        GooglePurchase purchase = new GooglePurchase(sku, "GPA.standin." + orderCount);
        owned.Add(purchase);
        GoogleIABManager.purchaseSucceeded(purchase);
    }

    public static void consumeProduct(string sku)
    {
        Console.WriteLine("GoogleIAB.consumeProduct(" + sku + ")");
        GooglePurchase purchase = owned.Find(p => p.productId == sku);
        if (purchase == null)
        {
            GoogleIABManager.consumePurchaseFailed("Item not owned: " + sku);
            return;
        }
        owned.Remove(purchase);
        GoogleIABManager.consumePurchaseSucceeded(purchase);
    }

    /// <summary>Tests only: the next purchase of this product is paid.</summary>
    public static void MarkPaidForTest(string productId)
    {
        paid.Add(productId);
    }

    /// <summary>Tests only: empties the store (paid marks, owned purchases) and drops every event subscriber.</summary>
    public static void ResetForTest()
    {
        paid.Clear();
        owned.Clear();
        orderCount = 0;
        GoogleIABManager.clearEvents();
    }
}

public static class GoogleIABManager
{
#pragma warning disable CS0414 // the stand-in store never raises these
    public static event Action<string> billingNotSupportedEvent;
    public static event Action<string> queryInventoryFailedEvent;
#pragma warning restore CS0414
    public static event Action billingSupportedEvent;
    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    // The plugin's answers, raised by GoogleIAB's calls.
    internal static void billingSupported() { billingSupportedEvent?.Invoke(); }
    internal static void queryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { queryInventorySucceededEvent?.Invoke(purchases, skus); }
    internal static void purchaseSucceeded(GooglePurchase purchase) { purchaseSucceededEvent?.Invoke(purchase); }
    internal static void purchaseFailed(string error, int response) { purchaseFailedEvent?.Invoke(error, response); }
    internal static void consumePurchaseSucceeded(GooglePurchase purchase) { consumePurchaseSucceededEvent?.Invoke(purchase); }
    internal static void consumePurchaseFailed(string error) { consumePurchaseFailedEvent?.Invoke(error); }

    internal static void clearEvents()
    {
        billingSupportedEvent = null;
        billingNotSupportedEvent = null;
        queryInventorySucceededEvent = null;
        queryInventoryFailedEvent = null;
        purchaseSucceededEvent = null;
        purchaseFailedEvent = null;
        consumePurchaseSucceededEvent = null;
        consumePurchaseFailedEvent = null;
    }
}

public class GooglePurchase
{
    public string productId { get; private set; }
    public string orderId { get; private set; }

    public GooglePurchase(string productId, string orderId)
    {
        this.productId = productId;
        this.orderId = orderId;
    }
}

public class GoogleSkuInfo
{
    public string productId { get; private set; }
    public string title { get; private set; }
    public string price { get; private set; }
    public string description { get; private set; }

    public GoogleSkuInfo(string productId, string title, string price, string description)
    {
        this.productId = productId;
        this.title = title;
        this.price = price;
        this.description = description;
    }
}
