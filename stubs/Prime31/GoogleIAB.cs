// Stand-in for Prime31's Google Play in-app billing plug-in (namespace Prime31): GoogleIAB, GoogleIABManager's
// events, GooglePurchase, GoogleSkuInfo. Only what src/ calls. Billing answers unpaid: a purchase fails (user
// cancelled) unless a test has called GoogleIAB.TestCompleteNextPurchase; an inventory query answers with the
// sku infos a test put in (none by default) and the purchases not yet consumed. Events come on the next frame
// of the player loop, as from the device. EngineLoop.Reset() resets the whole stand-in.
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string price { get; set; }
		public string priceCurrencyCode { get; set; }

		public override string ToString()
		{
			return string.Format("<GoogleSkuInfo> productId: {0}, price: {1}, priceCurrencyCode: {2}", productId, price, priceCurrencyCode);
		}
	}

	public class GooglePurchase
	{
		public string productId { get; set; }
		public string orderId { get; set; }
		public string developerPayload { get; set; }
		public string originalJson { get; set; }
		public string signature { get; set; }

		public override string ToString()
		{
			return string.Format("<GooglePurchase> productId: {0}, orderId: {1}, developerPayload: {2}", productId, orderId, developerPayload);
		}
	}

	public static class GoogleIABManager
	{
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(purchases, skus); }
		internal static void RaiseQueryInventoryFailed(string error) { if (queryInventoryFailedEvent != null) queryInventoryFailedEvent(error); }
		internal static void RaisePurchaseCompleteAwaitingVerification(string json, string signature) { if (purchaseCompleteAwaitingVerificationEvent != null) purchaseCompleteAwaitingVerificationEvent(json, signature); }
		internal static void RaisePurchaseSucceeded(GooglePurchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(string error, int response) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, response); }
		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
		internal static void RaiseConsumePurchaseFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }

		// The game's handlers are dropped with the game (EngineLoop.Reset / GoogleIAB.TestReset).
		internal static void ClearHandlers()
		{
			queryInventorySucceededEvent = null; queryInventoryFailedEvent = null; purchaseCompleteAwaitingVerificationEvent = null;
			purchaseSucceededEvent = null; purchaseFailedEvent = null; consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
		}
	}

	public static class GoogleIAB
	{
		// Google Play billing response codes used in purchaseFailedEvent.
		const int ResponseUserCanceled = 1, ResponseBillingUnavailable = 3, ResponseItemAlreadyOwned = 7;

		static bool s_Initialized;
		static readonly List<GoogleSkuInfo> s_Catalog = new List<GoogleSkuInfo>();
		static readonly List<GooglePurchase> s_Owned = new List<GooglePurchase>();
		static readonly Queue<string[]> s_NextSuccesses = new Queue<string[]>();   // {orderId, signature}
		static int s_OrderCount;

		static GoogleIAB()
		{
			EngineLoop.OnReset += TestReset;
		}

		public static string publicKey { get; private set; }

		// Test-only (not in the real plug-in): the store's products with their prices; replaces any given before.
		public static void TestSetSkuInfos(params GoogleSkuInfo[] skus)
		{
			s_Catalog.Clear();
			if (skus != null) s_Catalog.AddRange(skus);
		}

		// Test-only switch (not in the real plug-in): the next purchaseProduct is paid and succeeds.
		// A null orderId / signature gets a made-up one.
		public static void TestCompleteNextPurchase(string orderId = null, string signature = null)
		{
			s_NextSuccesses.Enqueue(new[] { orderId, signature });
		}

		// Test-only: the purchases made and not yet consumed.
		public static IList<GooglePurchase> TestOwnedPurchases { get { return s_Owned.AsReadOnly(); } }

		// Test-only: back to a fresh device and store (no products, nothing owned, no handlers, nothing pending).
		public static void TestReset()
		{
			s_Initialized = false;
			publicKey = null;
			s_Catalog.Clear();
			s_Owned.Clear();
			s_NextSuccesses.Clear();
			GoogleIABManager.ClearHandlers();
		}

		public static void init(string publicKey)
		{
			GoogleIAB.publicKey = publicKey;
			s_Initialized = true;
		}

		public static void queryInventory(string[] skus)
		{
			var asked = new List<string>(skus ?? new string[0]);
			EngineLoop.NextFrame(() =>
			{
				if (!s_Initialized) { GoogleIABManager.RaiseQueryInventoryFailed("Billing service is not initialized"); return; }
				List<GoogleSkuInfo> found = s_Catalog.FindAll(s => asked.Contains(s.productId));
				GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(s_Owned), found);
			});
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			string[] success = s_NextSuccesses.Count > 0 ? s_NextSuccesses.Dequeue() : null;
			EngineLoop.NextFrame(() =>
			{
				if (!s_Initialized) { GoogleIABManager.RaisePurchaseFailed("Billing service is not initialized", ResponseBillingUnavailable); return; }
				if (success == null) { GoogleIABManager.RaisePurchaseFailed("User canceled", ResponseUserCanceled); return; }
				if (s_Owned.Exists(p => p.productId == sku)) { GoogleIABManager.RaisePurchaseFailed("Item already owned", ResponseItemAlreadyOwned); return; }

				s_OrderCount++;
				var purchase = new GooglePurchase
				{
					productId = sku,
					orderId = success[0] ?? "GPA.TEST-" + s_OrderCount.ToString("D4"),
					developerPayload = developerPayload,
					signature = success[1] ?? "test-signature-" + s_OrderCount
				};
				var receipt = new JsonData();
				receipt["orderId"] = purchase.orderId;
				receipt["packageName"] = Application.identifier ?? "";
				receipt["productId"] = sku;
				receipt["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				receipt["purchaseState"] = 0;
				receipt["developerPayload"] = developerPayload ?? "";
				receipt["purchaseToken"] = "test-token-" + s_OrderCount;
				purchase.originalJson = receipt.ToJson();
				s_Owned.Add(purchase);

				GoogleIABManager.RaisePurchaseCompleteAwaitingVerification(purchase.originalJson, purchase.signature);
				GoogleIABManager.RaisePurchaseSucceeded(purchase);
			});
		}

		public static void consumeProduct(string sku)
		{
			EngineLoop.NextFrame(() =>
			{
				GooglePurchase owned = s_Owned.Find(p => p.productId == sku);
				if (owned == null) { GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku); return; }
				s_Owned.Remove(owned);
				GoogleIABManager.RaiseConsumePurchaseSucceeded(owned);
			});
		}
	}
}
