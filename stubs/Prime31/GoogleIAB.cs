// Stand-in for Prime31's Google Play billing plug-in (IAP, GoogleIABManager, GooglePurchase): nothing in the
// game starts a Google Play purchase, and nothing is paid unless a test says so: Purchase answers
// purchaseFailedEvent unless Pays is set, and then purchaseSucceededEvent with the product's GooglePurchase.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;
	}

	public static class GoogleIABManager
	{
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;

		internal static void PurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void PurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
	}

	public static class IAP
	{
		/// <summary>Set by a test: purchases are paid.</summary>
		public static bool Pays;

		static IAP() { EngineHost.Resetting += () => Pays = false; }

		public static void init(string androidPublicKey) { }

		/// <summary>A purchase of the product, as the Play store dialog would answer it (next frame).
		/// The signature is the Base64 SHA-256 of originalJson: there is no Google key here.</summary>
		public static void Purchase(string productId)
		{
			if (!Pays)
			{
				EngineHost.NextFrame(() => GoogleIABManager.PurchaseFailed("User canceled", 1));
				return;
			}
			string json = MiniJSON.Json.Serialize(new Dictionary<string, object> {
				{ "orderId", "GPA." + Guid.NewGuid().ToString("N") }, { "packageName", "com.examplestudio.sultan" }, { "productId", productId },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 }, { "purchaseToken", Guid.NewGuid().ToString("N") }
			});
			GooglePurchase purchase = new GooglePurchase {
				productId = productId, originalJson = json,
				signature = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)))
			};
			EngineHost.NextFrame(() => GoogleIABManager.PurchaseSucceeded(purchase));
		}
	}
}
