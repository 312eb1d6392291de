// Stand-in for Prime31 Google in-app billing (GoogleIAB, GoogleIABManager, GooglePurchase, GoogleSkuInfo, MonoBehaviourGUI): unpaid; every purchase ends in purchaseFailedEvent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour {}

	public class GoogleSkuInfo
	{
		public string productId { get; private set; }
		public string price { get; private set; }
		public GoogleSkuInfo(string sku) { productId = sku; price = "-"; }
		public override string ToString() { return "<GoogleSkuInfo> productId: " + productId; }
	}

	public class GooglePurchase
	{
		public enum GooglePurchaseState { Purchased, Canceled, Refunded }

		public string packageName { get; private set; }
		public string orderId { get; private set; }
		public string productId { get; private set; }
		public string developerPayload { get; private set; }
		public long purchaseTime { get; private set; }
		public GooglePurchaseState purchaseState { get; private set; }
		public string originalJson { get; private set; }

		public GooglePurchase(Dictionary<string, object> dict)
		{
			object v;
			if (dict.TryGetValue("packageName", out v)) packageName = v as string;
			if (dict.TryGetValue("orderId", out v)) orderId = v as string;
			if (dict.TryGetValue("productId", out v)) productId = v as string;
			if (dict.TryGetValue("developerPayload", out v)) developerPayload = v as string;
			if (dict.TryGetValue("purchaseTime", out v)) purchaseTime = Convert.ToInt64(v);
			if (dict.TryGetValue("purchaseState", out v)) purchaseState = (GooglePurchaseState)Convert.ToInt32(v);
			originalJson = MiniJSON.jsonEncode(dict);
		}

		// Test purchases carry no order id: one is made from the token.
		public static string ToSandboxOrderID(string purchaseToken) { return "sandbox." + purchaseToken; }

		public override string ToString() { return "<GooglePurchase> productId: " + productId + ", orderId: " + orderId; }
	}

	public class GoogleIABManager : MonoBehaviour
	{
		/// <summary>
		/// Only billingSupportedEvent, queryInventorySucceededEvent, purchaseFailedEvent and
		/// consumePurchaseFailedEvent are ever raised here, through the Raise methods below. The
		/// other five events never fire in this stub, whereas Prime31 raises them from the store's
		/// replies, for example purchaseSucceededEvent after a paid purchase.
		/// </summary>
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseInventory(List<GooglePurchase> p, List<GoogleSkuInfo> s) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(p, s); }
		internal static void RaisePurchaseFailed(string error, int code) { if (purchaseFailedEvent != null) purchaseFailedEvent(error, code); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	public static class GoogleIAB
	{
		// Billing-response code for a purchase the user cancelled.
		const int USER_CANCELED = 1;

		public static void init(string publicKey) { PluginNextFrame.Post(GoogleIABManager.RaiseBillingSupported); }

		// The products asked for are answered with no price and nothing owned.
		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			foreach (string sku in skus) infos.Add(new GoogleSkuInfo(sku));
			PluginNextFrame.Post(() => GoogleIABManager.RaiseInventory(new List<GooglePurchase>(), infos));
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			PluginNextFrame.Post(() => GoogleIABManager.RaisePurchaseFailed("User canceled. (response: " + USER_CANCELED + ")", USER_CANCELED));
		}

		/// <summary>
		/// Consuming always fails on the next frame with "Item not owned". Prime31 consumes an
		/// owned purchase through Google Play and then raises consumePurchaseSucceededEvent.
		/// </summary>
		public static void consumeProduct(string sku)
		{
			PluginNextFrame.Post(() => GoogleIABManager.RaiseConsumeFailed("Item not owned: " + sku));
		}

		public static void consumeProducts(string[] skus) { foreach (string sku in skus) consumeProduct(sku); }
	}
}
