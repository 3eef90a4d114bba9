/*
 * Shows a winner popup and, on request, opens a pre-filled email about the win. The static
 * constructor builds one shared popup request whose B button calls SendMail. OnQueryComplete reads
 * a server result, keeps the WinnerId in static state and shows that popup when the WonChallenges
 * list has at least one entry. SendMail builds a mailto URL from the localized subject and body,
 * escapes both through ParseURLScheme, and passes it to Application.OpenURL. A separate retry path
 * subscribes to the login event on a worker thread, waits two seconds, and then undoes that
 * subscription on the main thread if the retry is still pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VictoryPopup
{
    private const string MAIL_ADRESS = "contact@prizedesk.example";
    /// <summary>
    /// The constructor uses this value only to seed mTimeLastPrompt with -601, which is 600 minus
    /// one more below zero.
    /// </summary>
    private const float PROMPT_LOCK_DURATION = 600.0f;
    /// <summary>
    /// RetryQuery sets this flag and StopQueryRetry clears it. The worker thread and StopQueryRetry
    /// both check it, so the cleanup runs at most once per retry.
    /// </summary>
    private static bool mRetryingQuery = false;

    /// <summary>
    /// Holds the WinnerId from the last successful query that had wins. GetMailBody appends it, so
    /// it must be set before the B button is pressed.
    /// </summary>
    private static string mWinnerId;

    /// <summary>
    /// One request object is reused for every prompt. The A button carries only a label, and the B
    /// button sends the mail.
    /// </summary>
    private static ChoicePopups.ChoicePopupRequest mPopup;

    static VictoryPopup()
    {
        mPopup = new ChoicePopups.ChoicePopupRequest();
        mPopup.A_ButtonText = NeoLanguageManager.Get("POPUP_SCORE_SUBMIT_FAIL_BUTTON_A");
        mPopup.B_Choice = SendMail;
        mPopup.B_ButtonText = NeoLanguageManager.Get("BUTTON_SEND_WINNER_MAIL");
        mPopup.Title = NeoLanguageManager.Get("POPUP_WINNER_TITLE");
        mPopup.Text = NeoLanguageManager.Get("POPUP_WINNER_DESC");
        mTimeLastPrompt = -PROMPT_LOCK_DURATION - 1;
    }

    private static float mTimeLastPrompt;

    /// <summary>
    /// In this build the method only logs an error. QueryVictoriesOnLogin calls it after a login
    /// event.
    /// </summary>
    public static void QueryVictories(bool forcePrompt = false)
    {
        Debug.LogError("Trying to query victories from a non-iOS device");
    }

    private static void QueryVictoriesOnLogin()
    {
        QueryVictories();
    }

    /// <summary>
    /// Returns early when the call failed. If the WonChallenges key is absent, the method does
    /// nothing.
    /// </summary>
    private static void OnQueryComplete(WebResult result)
    {
        if (!result.Success)
        {
            Debug.LogError("Query victories error: " + result.Error);
            return;
        }

        if (result.Data.ContainsKey("WonChallenges"))
        {
            // This direct cast throws if the value is not a List<object>.
            List<object> challengesWon = (List<object>)result.Data["WonChallenges"];
            int challengesWonCount = challengesWon.Count;

            if (challengesWonCount > 0)
            {
                // WinnerId is read only when at least one challenge was won. The direct indexer
                // throws if that key is missing.
                mWinnerId = (string)result.Data["WinnerId"];
                ShowMailPrompt();
            }
            else
            {
                Debug.Log("Haven't won any challenges");
            }
        }
    }

    private static void RetryQuery()
    {
        // The flag is set before the thread starts, so the thread's later check sees it.
        mRetryingQuery = true;
        ThreadHandler.RunThread(RetryQueryThread);
    }

    private static void RetryQueryThread()
    {
        AccountHandler.OnLoggedIn += QueryVictoriesOnLogin;
        // Blocks the worker thread for 2000 ms, not the main thread.
        ThreadHandler.Sleep(2000);
        // If StopQueryRetry already cleared the flag during the wait, nothing more happens.
        // Otherwise the failure is handled on the main thread.
        if (mRetryingQuery)
            ThreadHandler.RunOnMain(HandleQueryFailure);
    }

    private static void HandleQueryFailure()
    {
        StopQueryRetry();
    }

    /// <summary>
    /// The flag guard means a second call does not decrease the spinner or unsubscribe again.
    /// </summary>
    private static void StopQueryRetry()
    {
        if (mRetryingQuery)
        {
            SpinningFootballManager.DecreaseSpinningFootball();
            AccountHandler.OnLoggedIn -= QueryVictoriesOnLogin;
            mRetryingQuery = false;
        }
    }

    private static void ShowMailPrompt()
    {
        ChoicePopups.RequestPopup(mPopup);
    }

    private static void SendMail()
    {
        string subject = NeoLanguageManager.Get("WINNER_MAIL_SUBJECT");
        subject = ParseURLScheme(subject);

        string body = GetMailBody();
        body = ParseURLScheme(body);

        // The subject and body are already escaped at this point, while the address is inserted as
        // is.
        string mailto = "mailto:" + MAIL_ADRESS + "?subject=" + subject + "&body=" + body;
        Application.OpenURL(mailto);
    }

    /// <summary>
    /// Replaces spaces with %20, newlines with %0D%0A, and a fixed set of characters with their
    /// percent-escaped forms; all other characters pass through unchanged. For example, "Winner ID:
    /// 7\n" becomes "Winner%20ID:%207%0D%0A".
    /// </summary>
    private static string ParseURLScheme(string urlScheme)
    {
        urlScheme = urlScheme.Replace(" ", "%20");
        urlScheme = urlScheme.Replace("\n", "%0D%0A");
        urlScheme = urlScheme.Replace("贏", "%E8%B4%8F");
        urlScheme = urlScheme.Replace("家", "%E5%AE%B6");
        urlScheme = urlScheme.Replace("我", "%E6%88%91");
        urlScheme = urlScheme.Replace("已", "%E5%B7%B2");
        urlScheme = urlScheme.Replace("经", "%E7%BB%8F");
        urlScheme = urlScheme.Replace("赢", "%E8%B5%A2");
        urlScheme = urlScheme.Replace("得", "%E5%BE%97");
        urlScheme = urlScheme.Replace("了", "%E4%BA%86");
        urlScheme = urlScheme.Replace("我", "%E6%88%91");
        urlScheme = urlScheme.Replace("的", "%E7%9A%84");
        urlScheme = urlScheme.Replace("用", "%E7%94%A8");
        urlScheme = urlScheme.Replace("户", "%E6%88%B7");
        urlScheme = urlScheme.Replace("是", "%E6%98%AF");
        urlScheme = urlScheme.Replace("！", "%EF%BC%81");
        urlScheme = urlScheme.Replace("。", "%E3%80%82");

        //<Challenge ID><User ID>
        urlScheme = urlScheme.Replace("<Challenge%20ID>", Uri.EscapeDataString(NeoLanguageManager.Get("A_CHALLENGE")));
        // The placeholders are matched in their escaped form, so these steps rely on the space
        // replacement having run first. The challenge placeholder becomes the escaped A_CHALLENGE
        // text, and the user placeholder is removed.
        urlScheme = urlScheme.Replace("<User%20ID>", string.Empty);

        return urlScheme;
    }

    /// <summary>
    /// Returns the localized body, a blank line, then "Winner ID: " and mWinnerId. A null id adds
    /// nothing after the label.
    /// </summary>
    private static string GetMailBody()
    {
        string body = NeoLanguageManager.Get("WINNER_MAIL_BODY");
        body += "\n\n";
        body += "Winner ID: " + mWinnerId;

        return body;
    }
}
