/*
 * Drives in-app purchasing through a PurchaseManagerPQ created in Start. Initialization, the
 * product query for the fixed ID list and the purchased-item query run as a chain of success
 * callbacks, and each step starts only after the previous one succeeds. The results are cached in
 * productList and purchasedList, which GetProductInfo and GetPurchaseInfo search. A successful
 * purchase, and each item found by RestoreProducts, is reported to PlayerMgr by product ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class PurchaseMgr : ManagerBase<PurchaseMgr>
{
	/// <summary>
	/// Null until Start runs, so the public purchase, restore and consume paths need Start to have
	/// happened first.
	/// </summary>
	PurchaseManagerPQ purchaseManager = null;

	// 課金可能な商品情報
	List<ProductInfo> productList;
	// 購入済み商品情報
	List<PurchaseInfo> purchasedList;

	// サーバー登録した公開鍵
	private string GooglePlayLisenceKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	// 扱う商品一覧
	private string[] GooglePlayProductKey = new string[] {"bike02", "bike03", "bike04", "bike05", "bike06", "bike07", "bike08", "bike09",
	"driver02", "driver03", "driver04", "driver05", "driver06", "driver07", "driver08", "driver09"};


	protected override void Start()
	{
		Log("started init");

		// 初期化します
		purchaseManager = new PurchaseManagerPQ();
		// Init only starts the chain; the product query is issued from OnSuccessInit. On failure
		// the chain ends with nothing cached.
		purchaseManager.Init(GooglePlayLisenceKey, OnSuccessInit, OnFailedInit);
	}

	private void Dispose()
	{
		purchaseManager.Dispose();
	}

	// 初期化成功
	private void OnSuccessInit()
	{
		Log("課金可能");

		// 商品一覧を取得する
		purchaseManager.GetProduct(GooglePlayProductKey, OnSuccessGetProduct, OnFailedGetProduct);
	}

	// 初期化失敗
	private void OnFailedInit(string error)
	{
		Log("課金不可 : " + error);
	}

	// 商品一覧の取得成功
	void OnSuccessGetProduct(List<ProductInfo> info)
	{
		Log("購入可能アイテム");
		foreach (ProductInfo pinfo in info)
		{
			Log("id:"+pinfo.productID+" title:"+pinfo.title+" price:"+pinfo.price);
		}

		InitPurchaseButtons (info);

		// Purchased items are requested only after the product list has arrived and been stored,
		// so productList is set before purchasedList.
		purchaseManager.GetPurchasedProductList(OnSuccessGetPurchasedList, OnFailedGetPurchasedList);
	}

	// 商品一覧の取得失敗
	private void OnFailedGetProduct(string err)
	{
		Log("商品一覧の取得失敗 " + err);
	}

	// 購入済みアイテムの取得成功
	void OnSuccessGetPurchasedList(List<PurchaseInfo> info)
	{
		Log ("購入済みアイテム");
		foreach (PurchaseInfo pinfo in info)
		{
			Log("id:"+pinfo.productID);
		}
		InitConsumeButtons (info);
	}

	// 購入済みアイテムの取得失敗
	void OnFailedGetPurchasedList(string err)
	{
		Log("購入済みアイテムの取得失敗");
	}

	// 購入ボタン初期化
	void InitPurchaseButtons(List<ProductInfo> info)
	{
		productList = info;
	}

	// 消費ボタン初期化
	private void InitConsumeButtons(List<PurchaseInfo> info)
	{
		purchasedList = info;
	}

	// 購入処理
	public void PurchaseProduct(string productID)
	{
		// The result arrives later through the callbacks. Only success reaches PlayerMgr; a
		// failure is just passed to Log.
		purchaseManager.PurchaseProduct(productID, purchase => {
			OnSuccessPurchase(purchase);
		}, (error, responce) => {
			Log("購入処理失敗 " + error +" " + responce);
		});
	}

	void OnSuccessPurchase(PurchaseInfo purchase)
	{
		Log("購入成功" + purchase.productID);

		SingletonMonoBehaviour<PlayerMgr>.Instance.PurchasedBikeOrDriver(purchase.productID);
	}

	/// <summary>
	/// Sends one consume request per item without waiting for earlier requests to finish, and each
	/// result is only logged.
	/// </summary>
	void ConsumeAllPurchasedProducts(List<PurchaseInfo> info)
	{
		foreach (PurchaseInfo pinfo in info)
		{
			// 消費処理
			purchaseManager.ConsumeProduct(pinfo.productID, arg => {
				Log("消費アイテムの消費成功 " + arg.productID);
			}, error => {
				Log("error" + error);
			});
		}
	}

	// 消費テスト用
	void OnPressedConsumeButton(string productID)
	{
		Log("消費アイテムの消費処理開始");

		// 消費処理
		purchaseManager.ConsumeProduct(productID, arg => {
			Log("消費アイテムの消費成功 " + arg.productID);
		}, error => {
			Log("error" + error);
		});
	}

	public void RestoreProducts()
	{
		{
			// Restored items go straight to PlayerMgr; purchasedList is not updated here.
			purchaseManager.GetPurchasedProductList(info => {
				foreach (var purchase in info)
				{
					SingletonMonoBehaviour<PlayerMgr>.Instance.PurchasedBikeOrDriver(purchase.productID);
				}
			}, error => {
				Log("failed to restore " + error);
			});
		}
	}

	void Log(string str)
	{
	}

	public ProductInfo GetProductInfo(string productID)
	{
		// Returns null before the product list has arrived, or when no product has this ID;
		// otherwise the first match is returned.
		if(productList != null)
		{
			foreach(var product in productList)
			{
				if(product.productID == productID)
				{
					return product;
				}
			}
		}

		return null;
	}

	public PurchaseInfo GetPurchaseInfo(string productID)
	{
		// Same lookup over purchasedList, which stays null until OnSuccessGetPurchasedList has
		// run.
		if(purchasedList != null)
		{
			foreach(var purchase in purchasedList)
			{
				if(purchase.productID == productID)
				{
					return purchase;
				}
			}
		}

		return null;
	}
}
