/*
 * Drives a token-purchase popup with three panels: loading, product selection and message. Show
 * displays one panel at a time, and the status field decides which one ShowGetTokens opens. Static
 * entry points act on the first instance registered in Awake and return quietly when none exists.
 * Products arrive through SetProducts, are sorted by SortValue, and are rebuilt into the scroll
 * list by ViewProducts. Selecting a row records its product ID, which lets Update show the confirm
 * button; Confirm then starts a store purchase, shows a processing message and schedules a return
 * to the products three seconds later.
 */
using UnityEngine;

public class GetTokensManager : MonoBehaviour
{
	public GameObject mSelectionObject;
	public GameObject mLoadingObject;
	public GameObject mErrorMessageObject;

	public Popup mPopup;

	public UIScrollList mSelectionScroll;
	public GameObject mNeedMoneyTemplate;
	public GameObject mDescriptionTemplate;
	public GameObject mSelectionTemplate;
	public GameObject mSelectionMarker;
	public SpriteText mCurrentTokensText;
	public GameObject mConfirmButton;

	public UnityEngine.UI.Text mErrorMessage;
	public SpriteText mTeamText;
	
	private GameObject[] mCurrentList = new GameObject[0];
	private ButtonSelectTokenPurchase mCurrentlySelected;
	private Purchasable mCurrentIAP;
	private string mCurrentIAPID;
	private bool mBuyingOnceOnly;
	/// <summary>
	/// Starts at -1 so the first Update while visible writes the token text, unless Wallet.Credits
	/// is itself -1.
	/// </summary>
	private int mAmountOfTokens = -1;

	/// <summary>
	/// Read and cleared by ViewProducts, so a true value adds the need-money row to the next
	/// product view only.
	/// </summary>
	static public bool NeedMoreMoney = false;
	
	static public bool IsVisible
	{
		get
		{
			// False when there is no instance, popup or popup object; otherwise it follows the
			// popup object's own active flag.
			if (Instance == null || Instance.mPopup == null || Instance.mPopup.mGO == null) return false;
			return Instance.mPopup.mGO.activeSelf;
		}
	}
	
	private TokenManagerStatus mStatus;
	private Purchasable[] mPurchasables;
	private string mMessage;
	
	/// <summary>
	/// Seconds left before Update calls ViewProducts; zero or below means no view is pending.
	/// </summary>
	private float mDelayedProductView;
	
	#region singleton
	private static GetTokensManager Instance;
	#endregion
	
	private void Awake()
	{
		// Only the first instance becomes Instance, so every static call reaches that one and no
		// later instance.
		if(Instance == null)
		{
			Instance = this;
		}
		
		mTeamText.Text = QuaroLiaControl.TeamName;
	}
	
	private void Start ()
	{
		mSelectionMarker.transform.parent = transform;
		mSelectionMarker.SetActive(false);
		mCurrentIAPID = null;
	}
	
	private void Update()
	{
		if (mDelayedProductView > 0f)
		{
			// Example: DelayedViewProducts(3f) sets 3, the frames subtract their deltas, and the
			// frame that crosses zero calls ViewProducts once; the value then stays at or below
			// zero, so the call does not repeat.
			mDelayedProductView -= Time.deltaTime;
			if (mDelayedProductView <= 0f)
			{
				ViewProducts();
			}
		}

		if (IsVisible)
		{
			if (mAmountOfTokens != Wallet.Credits)
			{
				mAmountOfTokens = Wallet.Credits;
				mCurrentTokensText.Text = mAmountOfTokens.ToString();
			}
		}

		// The button is shown only while a product ID is held and the popup is visible; comparing
		// first means SetActive runs only when that state changes.
		if (mConfirmButton.activeSelf != (!string.IsNullOrEmpty(mCurrentIAPID) && IsVisible))
		{
			mConfirmButton.SetActive(!string.IsNullOrEmpty(mCurrentIAPID) && IsVisible);
		}
	}

	public static void ShowGetTokens()
	{
		if (Instance == null) return;

		PopupManager.PolitePopup(Instance.mPopup, 50);
		
		Instance.mCurrentTokensText.Text = Wallet.Credits.ToString();
		Instance.Show(Instance.mLoadingObject);
		
		ICInAppPurchase.Initialize();
		Instance.mConfirmButton.SetActive(false);
		
		// Cached products override a pending Initializing or Message status, so reopening the
		// popup goes straight to the shop.
		if (Instance.mPurchasables != null && Instance.mPurchasables.Length > 0)
		{
			Instance.mStatus = TokenManagerStatus.Shop;
		}
		
		switch (Instance.mStatus)
		{
		case TokenManagerStatus.Initializing:
			// nothing to do - it's loading!
			break;
		case TokenManagerStatus.Shop:
			Instance.ViewProducts();
			break;
		case TokenManagerStatus.Message:
			Instance.DeliverMessage();
			break;
		default:
			break;
		}
	}

	#region Exposed Public Triggers
	public static void SetMessage(string message, float time)
	{
		if (Instance == null) return;
		
		// The status is stored even while hidden, so the next ShowGetTokens delivers this message
		// unless cached products switch it to Shop.
		Instance.mStatus = TokenManagerStatus.Message;
		Instance.mMessage = message;
		
		if (IsVisible)
		{
			Instance.DeliverMessage();
		}
		
		// A time of zero or less leaves the message up until something else changes the panel.
		if (time > 0f)
		{
			DelayedViewProducts(time);
		}
	}
	
	public static void SetProducts(Purchasable[] products)
	{
		if (Instance == null) return;
		
		Instance.mStatus = TokenManagerStatus.Shop;
		
		Instance.LSetProductList(products);
		
		if(IsVisible)
		{
			Instance.ViewProducts();
		}
	}
	
	public static void Select(ButtonSelectTokenPurchase bstp)
	{
		if (Instance != null)
		{
			Instance.LSelect(bstp);
		}
	}
	
	
	public static void Confirm()
	{
		if (Instance == null) return;
		if (string.IsNullOrEmpty(Instance.mCurrentIAPID)) return;
		
		MakePurchase();
	}

	/// <summary>
	/// Titles are disabled while the choice is open; choice B goes on to MakePurchase and choice A
	/// re-enables the titles.
	/// </summary>
	private static void HandleAnonymousAccount()
	{
		ChoicePopups.RequestPopup(new ChoicePopups.ChoicePopupRequest()
		                  {
				Small = true,
				UseSymbols = true,
				Text = NeoLanguageManager.Get("CONFIRM_ANONYMOUS_PURCHASE"),
				B_Choice = MakePurchase,
				A_Choice = EnableList
		});
		
		DisableList();
	}
	
	private static void MakePurchase()
	{
		// Removing itself from OnLoggedIn means a subscription made before login runs the purchase
		// only once.
		AccountHandler.OnLoggedIn -= MakePurchase;
		
		EnableList();
		
		// in case the packs ever change in the future, with some being buyable multiple times while others aren't
		if (Instance.mCurrentIAP != null && Instance.mCurrentIAP.Item != null)
		{
			// Remembered for ReportProcessingPurchase, which drops once-only packs from the cached
			// list.
			Instance.mBuyingOnceOnly = Instance.mCurrentIAP.Item.OnceOnly;
		}
		
		// Raises the request count that makes SpinningFootballManager show its busy popup.
		SpinningFootballManager.IncreaseSpinningFootball();
		
		GoogleIAB.purchaseProduct(Instance.mCurrentIAPID);

		// The ID is cleared only after purchaseProduct has used it; this hides the confirm button
		// on the next Update and makes Confirm do nothing until a new row is selected.
		SetMessage(NeoLanguageManager.Get("MESSAGE_PURCHASE_PROCESSING"), 3f);
		Instance.mCurrentIAPID = null;
	}

	private static void EnableList()
	{
		SelectTokenHelper.EnableTitles();
	}

	private static void DisableList()
	{
		SelectTokenHelper.DisableTitles();
	}
	
	public static void DelayedViewProducts(float delay)
	{
		if (Instance != null)
		{
			Instance.mDelayedProductView = delay;
		}
	}
	
	public static void ShowProducts()
	{
		if (Instance != null)
		{
			Instance.ViewProducts();
		}
	}
	
	public static void ReportProcessingPurchase()
	{
		if (Instance == null) return;
		
		// in case the packs ever change in the future, with some being buyable multiple times while others aren't
		if (Instance.mBuyingOnceOnly && Instance.mPurchasables != null && Instance.mCurrentIAP != null)
		{
			// List.Remove drops the first element equal to the current pack, and the array is
			// rebuilt so the next ViewProducts leaves it out.
			System.Collections.Generic.List<Purchasable> tempList = new System.Collections.Generic.List<Purchasable>(Instance.mPurchasables);
			tempList.Remove(Instance.mCurrentIAP);
			Instance.mPurchasables = tempList.ToArray();
		}

		// Cleared whether or not the pack was removed.
		Instance.mCurrentIAP = null;
	}
	
	#endregion Exposed Public Triggers

	public void ShowTransactionHistory()
	{
		TextScrollPopups.RequestPopup(
			new TextScrollPopups.ScrollTextPopupRequest()
			{
				Title = "Transaction History",
				Text = Wallet.GetTransactionHistory()
			});
	}

	#region Internal Logic
	private void Show(GameObject toShow)
	{
		mLoadingObject.SetActive(false);
		mSelectionObject.SetActive(false);
		mErrorMessageObject.SetActive(false);
		
		toShow.SetActive(true);
	}

	private void LSetProductList(Purchasable[] products)
	{
		// Keys are SortValues in ascending order, and a product that shares a SortValue overwrites
		// the earlier one. Example: SortValues 2, 1, 2 give two entries, the second product and
		// then the third.
		System.Collections.Generic.SortedDictionary<float,Purchasable> sortedSet = new System.Collections.Generic.SortedDictionary<float, Purchasable>();
		for (int i = 0; i < products.Length; i++)
		{
			sortedSet[products[i].SortValue] = products[i];
		}

		System.Collections.Generic.SortedDictionary<float,Purchasable>.ValueCollection tempValues = sortedSet.Values;
		mPurchasables = new Purchasable[tempValues.Count];
		int tempIndex = 0;
		foreach (Purchasable value in tempValues)
		{
			mPurchasables[tempIndex++] = value;
		}
	}

	private void ViewProducts()
	{
		if (mPurchasables == null || mPurchasables.Length == 0)
		{
			// The negative time schedules no delayed view, which would only hit this same empty
			// list again.
			SetMessage("Empty product list", -1f);
			return;
		}

		Show(mSelectionObject);

		// mCurrentList collects only product rows, not the need-money or description rows, so
		// Reposition touches only those.
		mCurrentList = new GameObject[0];
		
		mSelectionScroll.ClearList(true);
		
		if (NeedMoreMoney)
		{
			GameObject newNeedMoreMoney = Instantiate(mNeedMoneyTemplate) as GameObject;
			mSelectionScroll.AddItem(newNeedMoreMoney);
			NeedMoreMoney = false;
		}
		
		mSelectionScroll.AddItem(Instantiate(mDescriptionTemplate) as GameObject);
		
		foreach (Purchasable purchasable in mPurchasables)
		{
			if (purchasable == null) continue;
			GameObject current = Instantiate(mSelectionTemplate) as GameObject;
			SelectTokenHelper helper = current.GetComponent<SelectTokenHelper>();
			helper.MarkItem(purchasable);
			
			mSelectionScroll.AddItem(current);
			
			ArrayHelper.AddObjectToArray<GameObject>(current,
				mCurrentList,
				out mCurrentList);
		}
		
		// Any selection is dropped: the marker returns under the manager, hidden, and no product
		// ID is held.
		mSelectionMarker.transform.parent = transform;
		mSelectionMarker.SetActive(false);
		mCurrentIAPID = null;
		
		Reposition ();
		Invoke ("ScrollToZero", 0.1f); // a bit of a hack for the target halo art that appears upon entering the scroll list
	}
	
	private void DeliverMessage()
	{
		// Uses Instance fields rather than this object's own; they match whenever the call comes
		// through Instance.
		Show(Instance.mErrorMessageObject);
		mErrorMessage.text = Instance.mMessage;
	}
	
	private void LSelect(ButtonSelectTokenPurchase bstp)
	{
		mCurrentlySelected = bstp;
		mCurrentIAP = bstp.mIAP;
		// Holding this ID is what enables the confirm button in Update and lets Confirm proceed.
		mCurrentIAPID = mCurrentIAP.ProductID;
		
		mSelectionMarker.SetActive(true);
		
		// The marker becomes a child of the chosen button at its local origin, so it moves with
		// that row.
		mSelectionMarker.transform.parent = bstp.transform;
		mSelectionMarker.transform.localPosition = Vector3.zero;
		Reposition();
	}

	
	private void Reposition()
	{
		// For each product row the container rescans its children and every sprite control under
		// it is unclipped; then the scroll list repositions all its items.
		for (int i = 0; i < mCurrentList.Length; i++)
		{
			if (mCurrentList[i] == null) continue;
			
			UIListItemContainer uii = mCurrentList[i].GetComponent<UIListItemContainer>();
			if (uii != null)
			{
				uii.ScanChildren();
			}
			
			foreach (AutoSpriteControlBase asb in uii.GetComponentsInChildren<AutoSpriteControlBase>())
			{
				asb.Unclip();
			}
		}
		
		mSelectionScroll.RepositionItems();
	}
	#endregion Internal Logic
}
