// Stand-in for the 9Apps/UC payment SDK (SDKUnityCore): the store's catalogue, and the SDK's callbacks sent to
// the game's callback object on a later frame, as UnitySendMessage would. A payment completes nothing unless a
// test sets PayNextPurchase.
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public static class SDKUnityProtocolKeys
{
	public const string APP_ID = "appId";
	public const string APP_NAME = "appName";
	public const string PRODUCT_ID = "productId";
}

public class Product
{
	public string id;
	public string name;
	public string price;
	public string currencyId;
}

public static class SDKUnityCore
{
	// The store's products: id, name, price (currency INR).
	static readonly string[,] s_Catalogue = {
		{ "1691ebc18da940d09d696f75da239589", "750 Gold", "Rs. 10" },
		{ "575b2c0f519845fca8da3921772bd2a4", "2000 Gold", "Rs. 20" },
		{ "e25416606ad64a2082c4449472812f9c", "3000 Gold", "Rs. 30" },
		{ "86b6252f83b049fb8a1604e4a45600cb", "7000 Gold", "Rs. 50" },
		{ "20b8bcb0882b433ca27ba2ace12c7ef4", "16000 Gold", "Rs. 100" },
		{ "ff7662b085444de7bfdfe451a0dd5588", "35000 Gold", "Rs. 200" },
		{ "c14cd334b48a4169bff3491248393543", "10 Energy", "Rs. 10" },
		{ "524a6107991b4ec281126ebc30cdb312", "25 Energy", "Rs. 20" },
		{ "a9ae204f63b44b608c756a1b6e99f584", "40 Energy", "Rs. 30" },
		{ "64590a254fe74cd99ba3da8f0d371a41", "70 Energy", "Rs. 50" },
		{ "8d7e670fd955497fb655cbec93b30ee0", "150 Energy", "Rs. 100" },
		{ "88f9ccb5dbe04e4e952c305b5f28d33c", "350 Energy", "Rs. 200" }
	};

	/// <summary>Name of the GameObject the SDK sends its callbacks to.</summary>
	public static string CallbackObject = "mainobj";
	/// <summary>Set by a test: the next pay request is paid (then it clears).</summary>
	public static bool PayNextPurchase;
	/// <summary>The product ids of every pay request, in order.</summary>
	public static readonly List<string> PayRequests = new List<string>();
	public static bool Initialized { get; private set; }
	public static bool Ended { get; private set; }

	static SDKUnityCore()
	{
		EngineHost.Resetting += () =>
		{
			CallbackObject = "mainobj";
			PayNextPurchase = false;
			PayRequests.Clear();
			Initialized = false;
			Ended = false;
		};
	}

	public static void init(string json)
	{
		Dictionary<string, object> args = Json.Deserialize(json) as Dictionary<string, object>;
		object appId;
		Initialized = args != null && args.TryGetValue(SDKUnityProtocolKeys.APP_ID, out appId) && !string.IsNullOrEmpty(appId as string);
		Ended = false;
		Callback("OnSDKInitialized", Initialized);
	}

	public static void pay(string json)
	{
		Dictionary<string, object> args = Json.Deserialize(json) as Dictionary<string, object>;
		object value;
		string productId = args != null && args.TryGetValue(SDKUnityProtocolKeys.PRODUCT_ID, out value) ? value as string : null;
		PayRequests.Add(productId);
		bool paid = PayNextPurchase;
		PayNextPurchase = false;
		if (paid && Initialized && IsInCatalogue(productId)) Callback("OnPurchaseSucceded", productId);
	}

	public static void exitSDK()
	{
		Initialized = false;
		Ended = true;
	}

	public static List<Product> getProductList()
	{
		List<Product> list = new List<Product>();
		for (int i = 0; i < s_Catalogue.GetLength(0); i++)
			list.Add(new Product { id = s_Catalogue[i, 0], name = s_Catalogue[i, 1], price = s_Catalogue[i, 2], currencyId = "INR" });
		return list;
	}

	static bool IsInCatalogue(string productId)
	{
		for (int i = 0; i < s_Catalogue.GetLength(0); i++)
			if (s_Catalogue[i, 0] == productId) return true;
		return false;
	}

	static void Callback(string method, object arg)
	{
		EngineHost.NextFrame(() =>
		{
			GameObject target = GameObject.Find(CallbackObject);
			if (target != null) target.SendMessage(method, arg);
		});
	}
}
