/*
 * Connects the game's in-app purchases to the store SDK on Android. Start finds the maingamescript
 * on the object tagged "mainobj", registers this component with it and initialises the SDK.
 * OnSDKInitialized then runs requestProductData, which copies the store's product list into
 * ObscuredPrefs slots paired with androidSKUs by index and raises mOnProductListFetchCompleted.
 * Purchases are sent by slot index through nineStoreSKUs, and OnPurchaseSucceded passes the
 * store's product id back to maingamescript. On other platforms each SDK call returns early.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using MiniJSON;

public class IAP9Apps : MonoBehaviour
{
	/// <summary>
	/// Raised with true only after a product fetch finishes; a fetch that throws raises nothing.
	/// </summary>
	public static System.Action<bool> mOnProductListFetchCompleted;
	public bool isPurchaseDialogueTriggered;

	private maingamescript mainObj;

	/// <summary>
	/// Fourteen ids. Their order defines the slot index used for the prefs entries and for
	/// nineStoreSKUs lookups.
	/// </summary>
	private string[] androidSKUs = {
		"com.garvitra.sultancoins1",
		"com.garvitra.sultancoins2",
		"com.garvitra.sultancoins3",
		"com.garvitra.sultancoins4",
		"com.garvitra.sultancoins5",
		"com.garvitra.sultancoins6",
		"com.garvitra.sultancoins7",
		"com.garvitra.sultanenergy1",
		"com.garvitra.sultanenergy2",
		"com.garvitra.sultanenergy3",
		"com.garvitra.sultanenergy4",
		"com.garvitra.sultanenergy5",
		"com.garvitra.sultanenergy6",
		"com.garvitra.sultanenergy7"
	};
	private string[] nineStoreSKUs = {
		"1691ebc18da940d09d696f75da239589",
		"575b2c0f519845fca8da3921772bd2a4",
		"e25416606ad64a2082c4449472812f9c",
		"86b6252f83b049fb8a1604e4a45600cb",
		"20b8bcb0882b433ca27ba2ace12c7ef4",
		"ff7662b085444de7bfdfe451a0dd5588",
		"ff7662b085444de7bfdfe451a0dd5588",
		"c14cd334b48a4169bff3491248393543",
		"524a6107991b4ec281126ebc30cdb312",
		"a9ae204f63b44b608c756a1b6e99f584",
		"64590a254fe74cd99ba3da8f0d371a41",
		"8d7e670fd955497fb655cbec93b30ee0",
		"88f9ccb5dbe04e4e952c305b5f28d33c",
		"88f9ccb5dbe04e4e952c305b5f28d33c"
	};

	void Start()
	{
		mainObj = GameObject.FindGameObjectWithTag("mainobj").GetComponent<maingamescript>();
		mainObj.SetnineStoreIAP(this);
		initSDK();
	}

	void OnDestroy()
	{
		exitSDK();
	}

	public string Get9AppsProductID(string productID)
	{
		// The index comes from maingamescript and must lie between 0 and 13, or the array lookup
		// throws IndexOutOfRangeException.
		int index = mainObj.GetComponent<maingamescript>().getIndexForProductID(productID);
		return nineStoreSKUs[index];
	}

	/// <summary>
	/// Linear search that returns the first matching slot, or -1 when the id is absent; if an id
	/// appears more than once, the lower slot wins.
	/// </summary>
	public int Get9StoreIndexForProductID(string productID)
	{
		for (int i = 0; i < nineStoreSKUs.Length; i++) {
			if (nineStoreSKUs[i].Equals(productID)){
				return i;
			}
		}
	
		return -1;
	}
		
	/// <summary>
	/// Static, so it reads no instance state; the app id goes to the SDK as a one-entry JSON
	/// object.
	/// </summary>
	public static void initSDK()
	{
		Debug.Log("Start InitSDK!");
		
		if (Application.platform != RuntimePlatform.Android){
			return;
		}
		
		string appId = "YOUR_9APPS_APP_ID";
		
		Dictionary<string,string> dic = new Dictionary<string,string>();
		dic.Add(SDKUnityProtocolKeys.APP_ID, appId);
		
		string dicStr  = Json.Serialize(dic);
		
		SDKUnityCore.init(dicStr);
	}
	
	private void exitSDK()
	{
		Debug.Log("Exit!");

		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		SDKUnityCore.exitSDK();
	}
	
	public void PurchaseProduct(int inProductIndex)
	{
		string productId = "";
		// The slot is read before the platform check, so a bad index throws even when not running
		// on Android.
		productId =	nineStoreSKUs[inProductIndex];
		Debug.Log("Start Pay!");
		
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		
		Dictionary<string,string> dic = new Dictionary<string,string>();
		
		dic.Add(SDKUnityProtocolKeys.APP_NAME,"Sultan: The Game");
		dic.Add(SDKUnityProtocolKeys.PRODUCT_ID, productId);
		
		string dicStr  = Json.Serialize(dic);
		
		SDKUnityCore.pay(dicStr);
	}

	/// <summary>
	/// The stored ProductID comes from androidSKUs at the slot, not from the fetched product, so
	/// the store's list order decides which title and price sit beside which id.
	/// </summary>
	void AddProductToPrefs(int index, Product product)
	{
		ObscuredPrefs.SetString("ProductTitle"+index, product.name);
		ObscuredPrefs.SetString("ProductPrice"+index, product.price);
		ObscuredPrefs.SetString("ProductCurrencyCode"+index, product.currencyId);
		string productId = androidSKUs[index];
		ObscuredPrefs.SetString("ProductID"+index, productId);
	}

	public void requestProductData()
	{
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		try
		{
			List<Product> productList = new List<Product>();
			productList = SDKUnityCore.getProductList();
			// Entries 0–5 go to slots 0–5, and entry 5 is also copied to slot 6. Entries 6–11 go
			// to slots 7–12, and entry 11 is also copied to slot 13. A twelve-item list therefore
			// fills all fourteen slots.
			for (int i = 0; i < productList.Count; i++) {
				Product product = productList[i];
				if(i<6)
				{
					AddProductToPrefs(i, product);

					if(i == 5)
					{
						AddProductToPrefs(i+1, product);
					}
				}
				if(i>=6)
				{
					AddProductToPrefs(i+1, product);
					if(i == 11)
					{
						AddProductToPrefs(i+2, product);
					}
				}
			}
			
			// Records fourteen whatever the number of products that arrived.
			ObscuredPrefs.SetInt("Products", androidSKUs.Length);
			
			if(mOnProductListFetchCompleted != null)
			{
				mOnProductListFetchCompleted(true);
			}
			// Successfully fetched the product details
		}
		catch
		{
			// Failed in fetching the product details
		}
	}
	
	public void OnSDKInitialized(bool isInitialized)
	{
		if (isInitialized) {
			requestProductData();
		}
	}
	
	public void OnPurchaseSucceded(string productID)
	{
		SDKGameDemo.purchased = productID;
		mainObj.GetComponent<maingamescript>().purchase9StoreSucceedEvent(productID);
	}
}
