/*
 * Keeps the player's credits, points and recent transactions in static fields and refreshes them
 * from the web service. UpdateRequest sends a credits request and subscribes UpdateDone. On
 * success, UpdateDone copies each field present in the response; on most errors, it sends a new
 * request and moves the other subscribers onto it. SetCredits stores the value in PlayerPrefs as
 * "SavedCredits", notifies the player of increases and raises OnCreditsChanged when the value
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

/// <summary>
/// Script for handling the user's profile information
/// </summary>
public class Wallet : MonoBehaviour {

	static int mCredits = 0;
	static int mPoints = 0;
	static int mFakeCredits = 0;

	public static event Action OnCreditsChanged;
	
	public static int Credits { get { return mCredits; } }
	public static int Points { get { return mPoints; } }
	public static int FakeCredits { get { return mFakeCredits; } set { mFakeCredits = value; } }
	public static TransactionInfo[] Transactions { get; private set; }
	static Dictionary <string, object> mParsedData = null;
	const int MAX_UPDATE_RETRIES = 3;
	static int mFailedUpdates = 0;

	/// <summary>
	/// Sends a request to update the credits.
	/// </summary>
    public static WebResult UpdateRequest(){
		// Returns null when logged out or offline, so callers must check the result before
		// subscribing.
		if( !AccountHandler.IsLoggedIn || !WebServiceParameters.Online ) return null;

		WebResult result = WebServices.GetCredits( true );
        result.OnCompleteEvent += UpdateDone;

        return result;
	}

    private static void UpdateDone(WebResult result)
    {
		result.OnCompleteEvent -= UpdateDone;
		if (result.Success) 
        {
            mFailedUpdates = 0;
            // Kept so that AssertParameter checks the fields of this response.
            mParsedData = result.Data;
				
			if (AssertParameter("Credits"))
			{
                SetCredits(int.Parse( result.Data["Credits"].ToString() ));

					Debug.Log("Credits (wallet): "+result.Data["Credits"]);
			}
			if (AssertParameter("Points"))
			{
                SetPoints(int.Parse( result.Data["Points"].ToString() ));
			}
			
			if (AssertParameter("RecentTransactions"))
			{
                Transactions = TransactionInfoParser.Parse(result.Data["RecentTransactions"]).ToArray();
			}
		} 
        else
        {
            Debug.LogError("Wallet update error: " + result.Error);
            // Errors caused by the token or the API key stop here. Every other error starts a new
            // request, at most MAX_UPDATE_RETRIES times in a row.
            if (result.Error == "InvalidTokenId" || result.Error == "IncorrectApiKey" || ++mFailedUpdates > MAX_UPDATE_RETRIES)
            {
                // Reached after a token or key error or after the fourth failure in a row; because
                // the count is incremented before the comparison, failures 1 to 3 retry.
                mFailedUpdates = 0;
                return;
            } 
            else 
            {
                WebResult nextResult = UpdateRequest();
                // Copies the failed request's other subscribers to the retry, so a caller waiting
                // on the first request gets the retry's outcome.
                if (nextResult != null && result.OnCompleteEvent != null)
                {
                    foreach (Delegate d in result.OnCompleteEvent.GetInvocationList())
                    {
                        // nextResult already holds UpdateDone from UpdateRequest, so UpdateDone is
                        // not added again.
                        if (d != (Action<WebResult>)UpdateDone)
                        {
                            nextResult.OnCompleteEvent += d as Action<WebResult>;
                        }
                    }
                }
            }
        }
	}

	static bool AssertParameter(string paramName){
		if(mParsedData.ContainsKey(paramName)) return true;

		return false;
	}

	/// <summary>
	/// Sets the credits. 
	/// </summary>
	/// <param name="credits">The new number of tokens.</param>
    public static void SetCredits(int credits, bool showNotification = true)
    {
		// Example: a saved 10 and a new 25 show 15 in place of "<x>"; with no saved value, GetInt
		// returns 0, so the whole amount is shown.
		if (showNotification && credits > 0)
        {
			if (!PlayerPrefs.HasKey("SavedCredits") || PlayerPrefs.GetInt("SavedCredits") < credits)
            {
				PopupManager.SendNotification(NeoLanguageManager.Get("POPUP_RECEIVED_TOKENS").Replace("<x>", (credits - PlayerPrefs.GetInt("SavedCredits")).ToString()), 3f);
			}
		}
		int oldCredits = mCredits;
		mCredits = credits;
		// Written even when unchanged, because it is the baseline for the next notification.
		PlayerPrefs.SetInt("SavedCredits", credits);

		if (mCredits != oldCredits && OnCreditsChanged != null)
			OnCreditsChanged();
	}

    /// <summary>
    /// Sets the points.
    /// </summary>
    /// <param name="points">The new number of points.</param>
    public static void SetPoints(int points){
		mPoints = points;
	}
	

	public static string GetTransactionHistory(){
		// A null list gives the localized no-transactions text, while an empty array gives an
		// empty string.
		if(Transactions == null) return NeoLanguageManager.Get("POPUP_TRANSACTION_NO_TRANSACTIONS");

		StringBuilder builder = new StringBuilder();

		for(int i = 0; i < Transactions.Length; i++){
			// Each entry is followed by a blank line.
			builder.Append(Transactions[i].Print());
			builder.AppendLine();
			builder.AppendLine();
		}

		return builder.ToString();
	}

    public static void UpdateTransactionHistory(TransactionInfo[] transactions)
    {
		Transactions = transactions;
	}
}
