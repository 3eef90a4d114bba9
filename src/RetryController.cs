/*
 * Drives the retry screen: SetRetryScreen fills in the title, price and shot markers, Retry buys a
 * rebuy item through WebServices.BuyItems, and Update polls that request each frame. On success,
 * the wallet and transaction history are refreshed from the response before the menu closes and
 * the retry starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RetryController : MonoBehaviour {
	public SpriteText mCost0;
	public SpriteText mCost1;
	public UnityEngine.UI.Text mChallengeTitle;
	public ShotIndicatorBall[] mShotIndicators;
    public IndicateIndex mLeagueIndicator;

    private static RetryController Instance;
	private int mCost;

	/// <summary>
	/// Pending purchase request; while it is non-null, Update keeps waiting on it.
	/// </summary>
	private WebResult mResult;
	private int mAmountOfTokens = -1;
	private ScoreSummaryManager.ShotIndicator[] indicates = null;

    void Awake() {
        Instance = this;
    }

	void Update() {
		if (mAmountOfTokens != Wallet.Credits) {
			mAmountOfTokens = Wallet.Credits;
		}
		if (mResult != null && mResult.IsDone) {
			if (!mResult.Success) {
				HandleError();
				mResult = null;
				SpinningFootballManager.DecreaseSpinningFootball();
				return;
			}

            // Now we update the amount of tokens we have so the "You Have x amoung of game coins" gets the right data
            Wallet.SetCredits(int.Parse(mResult.Data["CreditsLeft"].ToString()), true);

            // If this attribute exists the BuyItems was successful, and we want to update the history.
            if (mResult.Data.ContainsKey("RecentTransactions"))
            {
                Wallet.UpdateTransactionHistory(TransactionInfoParser.Parse(mResult.Data["RecentTransactions"]).ToArray());
            }

            // Clearing mResult stops Update from handling the same response again on the next
            // frame; the spinner raised in Retry is lowered on both paths.
            mResult = null;
			SpinningFootballManager.DecreaseSpinningFootball();
			MenuManager.ShowNoMenu();

            GameplayHooks.RetrySet();
		}
	}

    /// <summary>
    /// Deferred so the markers are applied after enabling finishes, using whatever SetRetryScreen
    /// stored.
    /// </summary>
    private void OnEnable() {
        Invoke("IndicateShot", 0.000001f);
    }

    private void IndicateShot() {
        if (indicates != null) {
            for (int i = 0; i < mShotIndicators.Length && i < indicates.Length; ++i) {
                mShotIndicators[i].Change(indicates[i]);
            }
        }
    }

	/// <summary>
	/// Does nothing until an instance has awakened; the stored shot markers are applied on the next
	/// enable rather than immediately.
	/// </summary>
	public static void SetRetryScreen(ScoreSummaryManager.ShotIndicator[] indicate, Int32 cost) {
        if (Instance == null) { return; }
		Instance.LSetRetryScreen(indicate, cost);
	}

    private void LSetRetryScreen(ScoreSummaryManager.ShotIndicator[] indicate, Int32 cost) {
        Debug.Log("Pre setup: " + mChallengeTitle.text);
        mChallengeTitle.text = ICSelectChallenge.CurrentChallengeName;
        Debug.Log("Post setup: " + mChallengeTitle.text);
        indicates = indicate;
        // mCost0 shows the cost with a trailing question mark, e.g. 3 becomes "3?".
        mCost0.Text = cost.ToString() + "?";
        mCost1.Text = cost.ToString();
        mCost = cost;
        mLeagueIndicator.Indicate((int)ICSelectChallenge.CurrentLeague);
    }

	public void Retry() {
		// With too few credits, the token shop opens and no request is sent.
		bool canAfford = Wallet.Credits >= mCost;
		if (canAfford) {
			List<string> items = new List<string>(1);
            // The request holds a single GUID, the item with logical identifier Rebuy, charged at
            // mCost.
            items.Add(ShopItemHandler.GetItemByLogicalIdentifier("Rebuy").ItemGUID);
			mResult = WebServices.BuyItems(GameplayHooks.SessionID(), items, mCost);
			SpinningFootballManager.IncreaseSpinningFootball();
		}
		else {
			GetTokensManager.NeedMoreMoney = true;
			GetTokensManager.ShowGetTokens();
		}
	}

    public void GiveUp() {
        GameplayHooks.ConfigScoreSummary();
        MenuManager.GoToMenuScreen("_09ScoreSummary");
    }

	private void HandleError() {
		if (mResult != null) {
		}
	}
}
