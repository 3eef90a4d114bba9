/*
 * Loads the server's market items and shares them with the store code. One-shot events hand out
 * the SKUs and signal readiness, and token-value lookups made early are queued until the list
 * arrives. Initialize also creates the Android billing handler and a persistent scene object. Each
 * return to the menu scene retries failed confirmations and runs Initialize again.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ICInAppPurchase
{
	public static event System.Action OnGetMarketItems;
	public static event System.Action<string[]> OnGetSkus;
	
	public static bool HasMarketItems { get{ return mMarketItems != null; } }
	
	static bool mInitialized = false;
	static ICAndroidIAP mAndroid;
	static ICIAPBehaviour mSceneBehaviour;
	
	static List<PendingValueCheck> mPendingValueChecks = new List<PendingValueCheck>();
	
	static MarketItem[] mMarketItems;
	
	public static void Initialize()
	{
		if(mInitialized)
		{
			return;
		}
		
		// Without a connection nothing is set up and mInitialized stays false, so a later call
		// tries again.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_NO_INTERNET_CONNECTION"), 3f);
			return;
		}
		
		// A new Android handler is created on each Initialize call that gets past the guards.
		mAndroid = new ICAndroidIAP(QuaroLiaControl.AndroidLicenseKey);
		
		if(mSceneBehaviour == null)
		{
			mSceneBehaviour = new GameObject("ICInAppPurchaseBehaviour").AddComponent<ICIAPBehaviour>();
			mSceneBehaviour.OnMenuSceneLoaded += OnEnterMenu;
			MonoBehaviour.DontDestroyOnLoad(mSceneBehaviour);
		}
		
		GetProducts();
		
		mInitialized = true;
	}
	
	private static void GetProducts()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_NO_INTERNET_CONNECTION"), 3f);
			return;
		}
		
		WebResult result = WebServices.ListMarketItems();
		result.OnCompleteEvent += OnGotProducts;
	}
	
	private static void OnGotProducts(WebResult result)
	{
		if(!result.Success)
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_NO_INTERNET_CONNECTION"), -1f);
			}
			else
			{
				GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_STORE_LISTING") + " " + NeoLanguageManager.Get(result.Error), -1f);
			}
			return;
		}

		
		if(!result.Data.ContainsKey("MarketItems"))
		{
			GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_STORE_LISTING") + " No available market items.", -1f);
			return;
		}

		mMarketItems = MarketItemParser.Parse(result.Data["MarketItems"]).ToArray();
		
		if(OnGetMarketItems != null)
		{
			// Both events are cleared after firing, so each subscriber is called once per list
			// load.
			OnGetMarketItems();
			OnGetMarketItems = null;
		}
		
		if(OnGetSkus != null)
		{
			var skus = new List<string>();
			for(int i = 0; i < mMarketItems.Length; ++i)
			{
				if(mMarketItems[i].Disabled)
				{
					continue;
				}
				
				skus.Add(mMarketItems[i].MarketID.Trim());
			}
			
			OnGetSkus(skus.ToArray());
			OnGetSkus = null;
		}
		
		// Pending checks are matched by exact MarketID. Checks whose product is missing are
		// dropped by the Clear without a callback.
		for(int i = 0; i < mPendingValueChecks.Count; ++i)
		{
			for(int j = 0; j < mMarketItems.Length; ++j)
			{
				if(mMarketItems[j].MarketID == mPendingValueChecks[i].ProductID)
				{
					mPendingValueChecks[i].OnResultFound(mMarketItems[j].ICGWorth);
					break;
				}
			}
		}
		mPendingValueChecks.Clear();
	}
	
	/// <summary>
	/// Calls resultAction at once with the item's ICGWorth when the list is loaded; otherwise it
	/// queues the call until OnGotProducts.
	/// </summary>
	public static void GetTokenValue(string productID, System.Action<long> resultAction)
	{
		if(mMarketItems == null)
		{
			mPendingValueChecks.Add(new PendingValueCheck(resultAction, productID));
			return;
		}
		
		bool found = false;
		
		for(int i = 0; i < mMarketItems.Length; ++i)
		{
			if(mMarketItems[i].MarketID == productID)
			{
				found = true;
				resultAction(mMarketItems[i].ICGWorth);
				break;
			}
		}
		
		if(!found)
		{
			UnityEngine.Debug.LogError("Didn't find the market ID; the purchase result is not handled");
		}
	}
	
	private class PendingValueCheck
	{
		public PendingValueCheck(System.Action<long> resultAction, string productID)
		{
			OnResultFound = resultAction;
			ProductID = productID;
		}

		public System.Action<long> OnResultFound { get; private set; }
		public string ProductID { get; private set; }
	}
	
	public static void SetRetryFlag()
	{
		mNeedRetry = true;
	}
	
	/// <summary>
	/// Retry runs before re-initializing, so the pending confirmations of the existing Android
	/// handler are resent.
	/// </summary>
	private static void OnEnterMenu()
	{
		Retry();
		mInitialized = false;
		Initialize();
	}
	
	static bool mNeedRetry = false;
	
	private static void Retry()
	{
		if(!mNeedRetry)
		{
			return;
		}
		mNeedRetry = false;
		
		mAndroid.RetryConfirmations();
	}
	
	/// <summary>
	/// Matches by substring and returns the first hit; the market list must already be loaded.
	/// </summary>
	public static MarketItem GetItemByMarketID(string itemName)
	{
		for(int i = 0; i < mMarketItems.Length; ++i)
		{
			if(mMarketItems[i].MarketID.Contains(itemName))
			{
				return mMarketItems[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Keeps each store product whose ID matches a non-disabled market item and takes that item's
	/// ICGWorth as the amount. The first matching item decides, and products with no match are left
	/// out.
	/// </summary>
	public static void SetPurchasables(object[] data)
	{
		var products = new List<Purchasable>();
		for(int i = 0; i < data.Length; ++i)
		{
			var next = new Purchasable(data[i]);
			
			foreach(MarketItem item in mMarketItems)
			{
				if(item.MarketID != next.ProductID)
				{
					continue;
				}
				
				if(!item.Disabled)
				{
					next.Amount = item.ICGWorth;
					next.Item = item;
					
					products.Add(next);
				}
				break;
			}
		}
		
		GetTokensManager.SetProducts(products.ToArray());
	}
}
