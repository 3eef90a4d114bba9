/*
 * Fills one product row of the token shop and keeps a static list of the title texts of enabled
 * rows, so all titles can be shown or hidden together. MarkItem writes the title, amount, price,
 * stamps and icon, then hands the purchasable to the row's button, where a selection later reads
 * it. Placehold fills the same fields from given values and picks a random icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTokenHelper : MonoBehaviour
{
	public UnityEngine.UI.Text mTitle;
	public SpriteText mTotalAmount;
	public SpriteText mPrice;
	
	public UnityEngine.UI.Text mStampSpecialOffer;
	public UnityEngine.UI.Text mStampBestValue;
	
	public TokensIcon[] mTokenIcons;

	public ButtonSelectTokenPurchase mButtonSelectTokenPurchase;
	
	/// <summary>
	/// Rows add their title in OnEnable and remove it in OnDisable, so EnableTitles and
	/// DisableTitles reach only enabled rows.
	/// </summary>
	public static List<UnityEngine.UI.Text> Titles { get; private set; }
	
	public static void EnableTitles()
	{
		SetTitlesState(true);
	}

	public static void DisableTitles()
	{
		SetTitlesState(false);
	}

	private static void SetTitlesState(bool enabled)
	{
		if (Titles != null)
		{
			foreach (UnityEngine.UI.Text currentTitle in Titles)
			{
				currentTitle.enabled = enabled;
			}
		}
	}
	
	private void OnEnable()
	{
		if (Titles == null)
		{
			Titles = new List<UnityEngine.UI.Text>();
		}
		Titles.Add(mTitle);
	}
	
	private void OnDisable()
	{
		Titles.Remove(mTitle);
	}

	public void MarkItem( Purchasable purchasable )
	{
		bool hasMarketItem = false;
		if (purchasable == null)
		{
			UnityEngine.Debug.Log("Purchasable is null");
		}
		else if (purchasable.Item == null)
		{
			UnityEngine.Debug.Log("Purchasable.Item is null");
		}
		else
		{
			hasMarketItem = true;
		}

		if (hasMarketItem)
		{
			string titleID = purchasable.Item.MarketID;
			string title = NeoLanguageManager.Get(titleID);
			// A result equal to the key counts as no translation, and the purchasable's own Title
			// is shown instead.
			if (title == titleID)
			{
				title = purchasable.Title;
			}
			mTitle.text = title;
		}
		else
		{
			string titleID = purchasable.Title;
			string title = NeoLanguageManager.Get(titleID);
			if (title == titleID)
			{
				title = purchasable.Title; 
			}
			mTitle.text = title;
		}
		mTotalAmount.Text = purchasable.Amount.ToString();
		mPrice.Text = purchasable.Price;

		mStampBestValue.text = "[" + NeoLanguageManager.Get("STAMP_BEST_VALUE") + "]";
		mStampSpecialOffer.text = "[" + NeoLanguageManager.Get("STAMP_SPECIAL_OFFER") + "]";

		// Both stamps are hidden first, so a reused row keeps no stamp from an earlier product.
		mStampBestValue.gameObject.SetActive(false);
		mStampSpecialOffer.gameObject.SetActive(false);

		// The product ID is looked up as a market ID; with no match, no stamp is shown.
		MarketItem marketItem = ICInAppPurchase.GetItemByMarketID(purchasable.ProductID);
		if (marketItem != null)
		{
			if (marketItem.BestValue)
			{
				mStampBestValue.gameObject.SetActive(true);
			}
			if (marketItem.SpecialOffer)
			{
				mStampSpecialOffer.gameObject.SetActive(true);
			}
		}

		foreach (TokensIcon tokenIcon in mTokenIcons)
		{
			tokenIcon.mObject.SetActive(false);
			// An icon shows only when its ID equals the product's Title, so no icon appears if
			// none matches.
			if (tokenIcon.mID == purchasable.Title)
			{
				tokenIcon.mObject.SetActive(true);
			}
		}
		
		mButtonSelectTokenPurchase.mIAP = purchasable;
	}

	public void Placehold( string title, int amount, int price )
	{
		mTitle.text = title;
		mTotalAmount.Text = amount.ToString();
		mPrice.Text = price.ToString();

		mStampBestValue.text = "[" + NeoLanguageManager.Get("STAMP_BEST_VALUE") + "]";
		mStampSpecialOffer.text = "[" + NeoLanguageManager.Get("STAMP_SPECIAL_OFFER") + "]";

		mStampBestValue.gameObject.SetActive(false);
		mStampSpecialOffer.gameObject.SetActive(false);

		// The integer Range excludes its upper bound, giving an index from 0 to Length-1, so
		// exactly one icon shows when the array is not empty.
		int placeholderImageID = UnityEngine.Random.Range(0, mTokenIcons.Length);
		for (int i = 0; i < mTokenIcons.Length; i++)
		{
			mTokenIcons[i].mObject.SetActive(i == placeholderImageID);
		}
	}

	[System.Serializable]
	public class TokensIcon
	{
		public GameObject mObject;
		public string mID;
	}
}
