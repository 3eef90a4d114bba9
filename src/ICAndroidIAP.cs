/*
 * Drives Google Play billing. It starts once billing is reported supported and the store SKUs
 * arrive, in either order, and then queries the inventory. Once the server's market item list is
 * also known, it publishes the purchasable products and sends every owned purchase to the backend
 * for crediting. Each purchase is tracked by a ConfirmationRequest that stays in
 * mConfirmationRequests until Google reports the product consumed. Failures set a retry flag so
 * RetryConfirmations can resend them.
 */
using System.Collections.Generic;
using MiniJSON;

public class ICAndroidIAP
{
	private List<ConfirmationRequest> mConfirmationRequests = new List<ConfirmationRequest>();
	
	private string[] mSKUs;
	private List<GooglePurchase> mPurchases;
	private List<GoogleSkuInfo> mSkuInfo;
	
	public ICAndroidIAP(string publicKey)
	{
		GoogleIABManager.billingSupportedEvent += OnBillingSupported;
		GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
		GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
		GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;
		GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		
		ICInAppPurchase.OnGetSkus += OnGetSkus;
		
		GoogleIAB.init(publicKey);
	}
	
	public bool IsBillingSupported { get; private set; }
	
	private void OnBillingSupported()
	{
		IsBillingSupported = true;
		
		// Client-side signature checks are turned off; the signed JSON and its signature are
		// forwarded with each confirmation instead.
		GoogleIAB.setAutoVerifySignatures(false);
		
		TryPhase2();
	}
	
	private void OnBillingNotSupported(string error)
	{
		IsBillingSupported = false;
		
		GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_IAP_NOT_SUPPORTED"), -1f);
	}
	
	private void OnGetSkus(string[] skus)
	{
		mSKUs = skus;
		TryPhase2();
	}
	
	/// <summary>
	/// Both prerequisites call this, so the query runs only when the later of the two arrives; an
	/// empty SKU list blocks it.
	/// </summary>
	private void TryPhase2()
	{
		if(!IsBillingSupported || mSKUs == null || mSKUs.Length == 0)
		{
			return;
		}
		
		GoogleIAB.queryInventory(mSKUs);
	}
	
	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skuInfo)
	{
		mPurchases = purchases;
		mSkuInfo = skuInfo;
		
		// Phase3 needs the market items to match SKUs and token values, so it waits for the
		// one-shot OnGetMarketItems event when they are not loaded yet.
		if(!ICInAppPurchase.HasMarketItems)
		{
			ICInAppPurchase.OnGetMarketItems += Phase3;
		}
		else
		{
			Phase3();
		}
	}
	
	private void OnQueryInventoryFailed(string error)
	{
		GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_GOOGLE_SERVER") + " " + error, -1f);
	}
	
	private void Phase3()
	{
		ICInAppPurchase.SetPurchasables(mSkuInfo.ToArray());
		
		for(int i = 0 ; i < mPurchases.Count; ++i)
		{
			ConfirmPurchase(mPurchases[i]);
		}
	}
	
	
	
	private void OnPurchaseSucceeded(GooglePurchase purchase)
	{
		SpinningFootballManager.DisableSpinningFootball();
		GetTokensManager.ReportProcessingPurchase();
		ConfirmPurchase(purchase);
	}
	
	private void OnPurchaseFailed(string error, int errorCode)
	{
		SpinningFootballManager.DisableSpinningFootball();
		GetTokensManager.SetMessage(NeoLanguageManager.Get("ERROR_GOOGLE_SERVER") + " " + error, 3f);
	}
	
	private void ConfirmPurchase(GooglePurchase purchase)
	{
		var request = new ConfirmationRequest(purchase);
		mConfirmationRequests.Add(request);
		request.Execute();
	}
	
	/// <summary>
	/// Owns one purchase's backend confirmation. The token value is looked up at construction, and
	/// Execute waits for it before sending.
	/// </summary>
	private class ConfirmationRequest
	{
		public string OrderID { get; private set; }
		private long mTokenValue;
		private string mOriginalJson;
		private string mSignature;
		private string mProductID;
		private WebResult mRequest;
		
		private bool mSkipNextRetry;
		private bool mExecuteOnTokenGet;

		public ConfirmationRequest(GooglePurchase purchase)
		{
			OrderID = purchase.orderId;
			mOriginalJson = purchase.originalJson;
			mSignature = purchase.signature;
			mProductID = purchase.productId;
			var purchaseData = (Dictionary<string, object>)Json.Deserialize(purchase.originalJson);
			// -1 marks the value as not yet received. Execute defers while it is negative, and if
			// the product is never found it stays deferred.
			mTokenValue = -1L;
			ICInAppPurchase.GetTokenValue((string)purchaseData["productId"], ReceiveTokenValue);
		}
		
		private void ReceiveTokenValue(long tokenValue)
		{
			mTokenValue = tokenValue;
			
			if(mExecuteOnTokenGet)
			{
				Execute();
			}
		}
		
		public void Execute()
		{
			if(mTokenValue < 0L)
			{
				mExecuteOnTokenGet = true;
				return;
			}
			else
			{
				mExecuteOnTokenGet = false;
			}


			var data = new Dictionary<string, object>
			{
				{"SignedData", mOriginalJson},
				{"Signature", mSignature},
			};

			// Replaces a request still held from an earlier Execute; the flag makes the next
			// reported failure skip setting the retry flag.
			if(mRequest != null)
			{
				mSkipNextRetry = true;
				mRequest.TimeOut();
			}
			mRequest = WebServices.AddCredits(mTokenValue, data);
			mRequest.OnCompleteEvent += OnBackendConfirmed;
		}
		
		private void OnBackendConfirmed(WebResult result)
		{
			// On failure mRequest is kept and the request stays in the list for
			// RetryConfirmations.
			if(!result.Success)
			{
				if(mSkipNextRetry)
				{
					mSkipNextRetry = false;
				}
				else
				{
					ICInAppPurchase.SetRetryFlag();
				}
				return;
			}
			
			mRequest = null;
			
			Wallet.SetCredits(int.Parse(result.Data["Credits"].ToString()), true);
			
			SupporterTitleHandler.UpdateScore(double.Parse(result.Data["SupporterTitleScore"].ToString()));

			if(result.Data.ContainsKey("RecentTransactions"))
			{
				Wallet.UpdateTransactionHistory(TransactionInfoParser.Parse(result.Data["RecentTransactions"]).ToArray());
			}
			
			// Consuming the product leads to OnConsumePurchaseSucceeded, which drops this request
			// by its order ID.
			GoogleIAB.consumeProduct(mProductID);
		}
	}
	
	private void OnConsumePurchaseSucceeded(GooglePurchase purchase)
	{
		// Only the first request with a matching order ID is removed.
		for(int i = 0; i < mConfirmationRequests.Count; ++i)
		{
			if(mConfirmationRequests[i].OrderID == purchase.orderId)
			{
				mConfirmationRequests.RemoveAt(i);
				break;
			}
		}
	}
	
	private void OnConsumePurchaseFailed(string error)
	{
		ICInAppPurchase.SetRetryFlag();
	}
	
	public void RetryConfirmations()
	{
		for(int i = 0; i < mConfirmationRequests.Count; ++i)
		{
			mConfirmationRequests[i].Execute();
		}
	}
}
