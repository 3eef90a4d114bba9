// Stand-in for the Prime31 plug-ins: Google Play billing and Facebook. Billing reports that it
// is supported and answers inventory queries from the sku data it is given; a purchase always
// fails (unpaid) unless a test's own call has approved the next one. Facebook never has a
// session, and every login fails.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace P31RestKit { static class Namespace { } }

/// <summary>The plug-ins answer on a later frame, as a native plug-in's message reaches the game.</summary>
class PluginCallbacks : MonoBehaviour
{
	static readonly Queue<Action> sQueue = new Queue<Action>();
	static PluginCallbacks sInstance;
	public static void Later(Action callback)
	{
		if (sInstance == null)
		{
			sInstance = new GameObject("PluginCallbacks").AddComponent<PluginCallbacks>();
			DontDestroyOnLoad(sInstance.gameObject);
		}
		sQueue.Enqueue(callback);
	}
	void Update()
	{
		for (int n = sQueue.Count; n > 0; n--) { sQueue.Dequeue()(); }
	}
}
namespace SCWebLocator { static class Namespace { } }

namespace Prime31
{
	public class P31Error
	{
		public string message;
		public P31Error(string message) { this.message = message; }
		public override string ToString() { return message; }
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		internal static void LoginFailed(string why) { PluginCallbacks.Later(() => loginFailedEvent?.Invoke(new P31Error(why))); }
	}

	public static class FacebookAndroid
	{
		public static string getAccessToken() { return string.Empty; }
	}

	public static class FacebookCombo
	{
		public static bool isSessionValid() { return false; }
		public static List<object> getSessionPermissions() { return new List<object>(); }
		public static void loginWithReadPermissions(string[] permissions) { FacebookManager.LoginFailed("Facebook is not available"); }
	}
}

public class GoogleSkuInfo
{
	public string title;
	public string price;
	public string type = "inapp";
	public string description;
	public string productId;
	public override string ToString() { return productId + " " + title + " " + price; }
}

public class GooglePurchase
{
	public string packageName;
	public string orderId;
	public string productId;
	public string developerPayload;
	public string type = "inapp";
	public long purchaseTime;
	public int purchaseState;
	public string purchaseToken;
	public string signature;
	public string originalJson;
}

public static class GoogleIABManager
{
	public static event Action billingSupportedEvent;
	public static event Action<string> billingNotSupportedEvent;
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string, int> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void BillingSupported() { PluginCallbacks.Later(() => billingSupportedEvent?.Invoke()); }
	internal static void InventoryQueried(List<GooglePurchase> p, List<GoogleSkuInfo> s) { PluginCallbacks.Later(() => queryInventorySucceededEvent?.Invoke(p, s)); }
	internal static void PurchaseSucceeded(GooglePurchase p) { PluginCallbacks.Later(() => purchaseSucceededEvent?.Invoke(p)); }
	internal static void PurchaseFailed(string error, int code) { PluginCallbacks.Later(() => purchaseFailedEvent?.Invoke(error, code)); }
	internal static void ConsumeSucceeded(GooglePurchase p) { PluginCallbacks.Later(() => consumePurchaseSucceededEvent?.Invoke(p)); }
	internal static void ConsumeFailed(string error) { PluginCallbacks.Later(() => consumePurchaseFailedEvent?.Invoke(error)); }
}

public static class GoogleIAB
{
	/// <summary>The store's products, as the host or a test gives them.</summary>
	public static readonly List<GoogleSkuInfo> Products = new List<GoogleSkuInfo>();
	static readonly List<GooglePurchase> sOwned = new List<GooglePurchase>();
	static bool sPayNext;

	/// <summary>Test only: the next purchase is paid. Nothing else pays.</summary>
	public static void PayNextPurchaseForTest() { sPayNext = true; }

	/// <summary>
	/// The public key is ignored and billing is always reported as supported, whereas the Prime31
	/// plug-in binds to Google Play billing and can answer with billingNotSupportedEvent instead.
	/// </summary>
	public static void init(string publicKey) { GoogleIABManager.BillingSupported(); }
	/// <summary>
	/// Empty here, so the argument has no effect, and the purchases made below carry an empty
	/// signature.
	/// </summary>
	public static void setAutoVerifySignatures(bool verify) { }
	public static void queryInventory(string[] skus)
	{
		GoogleIABManager.InventoryQueried(sOwned.ToList(), Products.Where(p => skus.Contains(p.productId)).ToList());
	}
	public static void purchaseProduct(string sku) { purchaseProduct(sku, string.Empty); }
	public static void purchaseProduct(string sku, string developerPayload)
	{
		if (!sPayNext)
		{
			GoogleIABManager.PurchaseFailed("Purchase refused: no payment was made", 6);
			return;
		}
		sPayNext = false;
		string order = "GPA." + Guid.NewGuid().ToString("N").Substring(0, 16);
		var purchase = new GooglePurchase
		{
			productId = sku, orderId = order, purchaseToken = order, developerPayload = developerPayload,
			signature = "", purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
			originalJson = MiniJSON.Json.Serialize(new Dictionary<string, object> { { "orderId", order }, { "productId", sku }, { "purchaseToken", order }, { "purchaseState", 0 } })
		};
		sOwned.Add(purchase);
		GoogleIABManager.PurchaseSucceeded(purchase);
	}
	public static void consumeProduct(string sku)
	{
		GooglePurchase owned = sOwned.FirstOrDefault(p => p.productId == sku);
		if (owned == null) { GoogleIABManager.ConsumeFailed("Item not owned"); return; }
		sOwned.Remove(owned);
		GoogleIABManager.ConsumeSucceeded(owned);
	}
}
