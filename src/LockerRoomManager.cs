/*
 * Runs the locker screen, where boost items are toggled into a purchase list before play. Static
 * state (the GUID list, running cost and add-all flag) is shared between the static ToggleItem
 * entry point, which LockerItem buttons call, and the instance reached through Instance. Each
 * toggle flips an item's selection and adds or removes its GUID entries, then CalculateCost
 * updates the cost, bar and buttons. Purchasing sends the list to WebServices.BuyItems and, on
 * success, turns each entry into a Bonus and starts the session.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LockerRoomManager : MonoBehaviour {
    public LockerItem[] mLockerItems;
    public LockerItem mMatchForm;
    public UIButton mButtonAddClear;
    public GameObject mAddText;
    public GameObject mClearText;
    public ButtonPurchase    mButtonPurchase;
    public UIButton mButtonPlay;
    public SoundEffect mSFXAddAll;
    public SoundEffect mSFXClearAll;

    /// <summary>
    /// mToBePurchased holds one GUID per unit bought, so a bar-filling item contributes
    /// ItemFillCount copies of its GUID.
    /// </summary>
    private static bool mAddAll = false;
    private static bool mHasIni = false;
    private static int mItemsAddedCount = 0;
    private static int mItemsTotalCost = 0;
    private static List<string> mToBePurchased;

    private static LockerRoomManager Instance = null;

    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// MarkLockerItems runs while mHasIni is false; it also creates mToBePurchased, which OnDisable
    /// and the toggles rely on.
    /// </summary>
    void OnEnable() {
        if (!mHasIni)
        {
            MarkLockerItems();
        }

        mButtonPurchase.Initialize(mItemsTotalCost);
        // Paired with the unsubscribes in OnDisable so handlers do not pile up across enables.
        mButtonPurchase.PurchaseEvent += PurchaseItems;

        UpdateNavButtons();
		// Reset runs after UpdateNavButtons and hides the purchase button again, so the screen
		// opens with Play showing.
		Reset();
        Wallet.OnCreditsChanged += UpdateNavButtons;
    }

	void Reset() {
		mAddAll = false;
		for (int i = 0; i < mLockerItems.Length; ++i) {
			mLockerItems[i].mButton.SetState(mLockerItems[i].mButton.GetStateIndex(LockerItem.STATE_NORMAL));
		}
		mMatchForm.mButton.SetState(mMatchForm.mButton.GetStateIndex(LockerItem.STATE_NORMAL));
        mButtonPurchase.SetActive(false);
        mButtonPlay.gameObject.SetActive(true);
        mAddText.SetActive(true);
	}

    /// <summary>
    /// Clears the running count, cost and list, so selections do not carry over to the next visit.
    /// </summary>
    void OnDisable() {
        mButtonPurchase.PurchaseEvent -= PurchaseItems;
        mItemsAddedCount = 0;
        mItemsTotalCost = 0;
        mToBePurchased.Clear();
        Wallet.OnCreditsChanged -= UpdateNavButtons;
    }

    private void MarkLockerItems() {
        mClearText.SetActive(false);

        mToBePurchased = new List<string>();

        // Boost items are sorted by logical identifier and assigned to mLockerItems in that order,
        // so mLockerItems needs at least as many slots as there are boost items.
        ShopItem[] items = ShopItemHandler.GetItemsByCategory("boost");
        if (items != null) {
            // Presorting by Logical Identifier.
            items = items.OrderBy(x => x.ItemLogicalIdentifier).ToArray();
        }

        ShopItem matchFormItem = ShopItemHandler.GetItemByLogicalIdentifier("MatchTraining");

        // With no boost items, the match-form slot is left unprepared too.
        if (items == null)
        {
            return;
        }

        //Loop though and assign out the LockerItems
        for (int i = 0; i < items.Length; i++)
        {
            mLockerItems[i].MarkLockerItem(items[i], false);
            mLockerItems[i].AssignLockerItemValues(items[i]);
            mLockerItems[i].UpdateHintText(false);
        }

        // The match-form slot fills the bar from the current form value and is priced for the
        // amount still missing.
        mMatchForm.MarkLockerItem(matchFormItem, true);
        mMatchForm.AssignFillItemValues(matchFormItem, (float)WebServiceParameters.Form);
    }

    /// <summary>
    /// Purchase is shown only while the total is above 0, and its appearance reflects whether
    /// Wallet.Credits covers the total; Play is shown otherwise. Also runs on every credit change.
    /// </summary>
    private void UpdateNavButtons() {
        mButtonPurchase.UpdateAppearance(mItemsTotalCost, Wallet.Credits >= mItemsTotalCost);
        mButtonPurchase.SetActive(mItemsTotalCost > 0);
        mButtonPlay.gameObject.SetActive(mItemsTotalCost <= 0);
    }

    /// <summary>
    /// Each Remove drops one matching entry, so count passes take out up to count copies of that
    /// GUID.
    /// </summary>
    private void AddMultipleItems(int count, string GUID)
    {
       for (int i = 0; i < count; ++i)
       {
          mToBePurchased.Add(GUID);
       }
    }

    private void RemoveMultipleItems(int count, string GUID)
    {
       for (int i = 0; i < count; ++i)
       {
          mToBePurchased.Remove(GUID);
       }
    }

    private void PurchaseItems() {
        SpinningFootballManager.IncreaseSpinningFootball();
        // The spinning indicator raised here is lowered in OnPurchaseItemsComplete on both success
        // and failure.
        WebServices.BuyItems(WebServiceParameters.SessionID, mToBePurchased, mItemsTotalCost).OnCompleteEvent +=  OnPurchaseItemsComplete;
    }

    private void OnPurchaseItemsComplete(WebResult result) {
        SpinningFootballManager.DecreaseSpinningFootball();
        if (!result.Success) {
            Debug.Log("Purchase failed: " + result.Error);
            
            TextScrollPopups.LaunchSmallPopup("Purchase failed: " + result.Error, true, "Purchase error");
            return;
        }

        // Every list entry yields its own Bonus, so a match-form fill count of 3 adds three
        // bonuses with the same effect.
        for (int i = 0; i < mToBePurchased.Count; i++)
        {
            ShopItem item = ShopItemHandler.GetItemByGUID(mToBePurchased[i]);
            string effectName = item.GetActiveEffectName();
            Debug.Log(effectName + ": " + item.GetActiveEffectValue().ToString());

            BonusData.AddBonus(new Bonus(effectName, item.GetActiveEffectValue(), item.ItemGUID));
        }

        // If this attribute exists the BuyItems was successful, and we want to update the history.
        if (result.Data.ContainsKey("RecentTransactions"))
        {
            Wallet.UpdateTransactionHistory(TransactionInfoParser.Parse(result.Data["RecentTransactions"]).ToArray());
        }

        // Clearing here keeps a later toggle or purchase from resubmitting the bought items.
        mToBePurchased.Clear();
        mItemsAddedCount = 0;
        mItemsTotalCost = 0;

        Play();
    }

    /// <summary>
    /// Static so LockerItem can call it without a reference; it depends on Instance having been set
    /// in Awake.
    /// </summary>
    public static void ToggleItem(LockerItem lItem) {
        if (lItem.mIsDisabled) return;
        lItem.mIsSelected = !lItem.mIsSelected;
        if (lItem.mIsSelected) {
            lItem.mSFXSelect.Play();
            if (lItem.ItemFillsBar)
            {
                Instance.AddMultipleItems(lItem.ItemFillCount, lItem.GUID);
            }
            else
            {
                mToBePurchased.Add(lItem.GUID);
            }

            // Check last boosterItem, if all previous items were selected.
            if (mToBePurchased.Count >= Instance.mLockerItems.Length + 1 && !mAddAll)
            {
                // The add-all state switches on once the list holds more entries than there are
                // locker items, e.g. four slots need five entries; match-form copies count toward
                // that number.
                mAddAll = !mAddAll;
                Instance.mAddText.SetActive(!mAddAll);
                Instance.mClearText.SetActive(mAddAll);
            }
        }
        else {
            lItem.mSFXDeSelect.Play();
            if (lItem.ItemFillsBar)
            {
                Instance.RemoveMultipleItems(lItem.ItemFillCount, lItem.GUID);
            }
            else
            {
                mToBePurchased.Remove(lItem.GUID);
            }

            // Any deselection drops the add-all state, so the toggle shows Add again.
            if (mAddAll)
            {
                mAddAll = !mAddAll;
                Instance.mAddText.SetActive(!mAddAll);
                Instance.mClearText.SetActive(mAddAll);
            }
        }
        Instance.CalculateCost(lItem, lItem.ItemFillsBar);
    }

    /// <summary>
    /// Sets every slot to the new add-all state, touching only slots whose selection differs so
    /// each is costed once; the match-form slot is skipped while disabled.
    /// </summary>
    public void ToggleAddClear() {
        mAddAll = !mAddAll;
    	mAddText.SetActive( !mAddAll );
        mClearText.SetActive( mAddAll );

        for (int i = 0; i < mLockerItems.Length; ++i )
        {
            if (mLockerItems[i].mIsSelected != mAddAll)
            {
                mLockerItems[i].mIsSelected = mAddAll;
                if (mAddAll)
                {
                    mLockerItems[i].mButton.SetState(mLockerItems[i].mButton.GetStateIndex(LockerItem.STATE_ACTIVE));
                    mToBePurchased.Add(mLockerItems[i].GUID);
                }
                else
                {
                    mLockerItems[i].mButton.SetState(mLockerItems[i].mButton.GetStateIndex(LockerItem.STATE_NORMAL));
                    mToBePurchased.Remove(mLockerItems[i].GUID);
                }
                CalculateCost(mLockerItems[i], false);
            }
        }

        if (!mMatchForm.mIsDisabled && mMatchForm.mIsSelected != mAddAll)
        {
            mMatchForm.mIsSelected = mAddAll;
            if (mAddAll)
            {
                mMatchForm.mButton.SetState(mMatchForm.mButton.GetStateIndex(LockerItem.STATE_ACTIVE));
                AddMultipleItems(mMatchForm.ItemFillCount, mMatchForm.GUID);
                mSFXAddAll.Play();
            }
            else
            {
                mMatchForm.mButton.SetState(mMatchForm.mButton.GetStateIndex(LockerItem.STATE_NORMAL));
                RemoveMultipleItems(mMatchForm.ItemFillCount, mMatchForm.GUID);
                mSFXClearAll.Play();
            }
            CalculateCost(mMatchForm, true);
        }
    }

    /// <summary>
    /// Must run once per selection flip: it adds or subtracts the item's count, bar value and price
    /// according to the new mIsSelected, e.g. selecting a 50-credit boost raises mItemsTotalCost by
    /// 50 and deselecting it removes 50.
    /// </summary>
    private void CalculateCost(LockerItem lItem, bool fillBar) {
        lItem.mButton.SetState(lItem.mIsSelected ? lItem.mButton.GetStateIndex(LockerItem.STATE_ACTIVE) : lItem.mButton.GetStateIndex(LockerItem.STATE_NORMAL));
        lItem.UpdateHintText(lItem.mIsSelected);
        mItemsAddedCount+= lItem.mIsSelected ? 1 : -1;
        // Bar-filling items use the totals computed by AssignFillItemValues; the others look up
        // their single shop item by GUID.
        if (fillBar)
        {
            lItem.AddLockerItemValue(lItem.mIsSelected ? lItem.ItemFillBarValue : -lItem.ItemFillBarValue);
            mItemsTotalCost += lItem.mIsSelected ? lItem.ItemFillIGCPrice : -lItem.ItemFillIGCPrice;
        }
        else
        {
            lItem.AddLockerItemValue(lItem.mIsSelected ? ShopItemHandler.GetItemByGUID(lItem.GUID).GetActiveEffectValue() : -ShopItemHandler.GetItemByGUID(lItem.GUID).GetActiveEffectValue());
            mItemsTotalCost += lItem.mIsSelected ? ShopItemHandler.GetItemByGUID(lItem.GUID).ItemIGCPrice : -ShopItemHandler.GetItemByGUID(lItem.GUID).ItemIGCPrice;
        }
        Instance.mAddText.SetActive(!mAddAll);
        Instance.mClearText.SetActive(mAddAll);
        Instance.UpdateNavButtons();
    }
	
    /// <summary>
    /// Starts the game session with the challenge data of the current league.
    /// </summary>
    public void Play() {
        GameplayHooks.InitializeSession(WebServiceParameters.SessionID, ChallengeDataHandler.GetData(ICSelectChallenge.CurrentLeague));
    }
}
