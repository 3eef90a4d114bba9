/*
 * Builds the payload for each server call and sends it through WebRequester.Send, which returns
 * the WebResult. Each method fills a new string-keyed dictionary with ApiKey plus its own fields.
 * Calls that need a session add AccountHandler.TokenID, and some add it only while logged in.
 * Device type is fixed to "Android", and the device id comes from Unity's SystemInfo. A few calls
 * pass a third float argument of 30 or 40 to Send, while the rest use its two-argument form.
 */
using UnityEngine;
using System.Collections.Generic;

public class WebServices
{
    private static string GetDeviceType()
    {
        // This matches the fixed Platform value that InitializeGame sends.
        return "Android";
    }

    private static string GetDeviceID()
    {
        // Sent as DeviceId by the sign-in, Facebook and account-creation calls.
        return SystemInfo.deviceUniqueIdentifier;
    }

    // -----------------------------------------------------
    // ------------------ Account WebServices --------------

    public static WebResult InitializeGame()
    {
        // No token is involved here; the call sends only platform, version and API key.
        var data = new Dictionary<string, object>();
        data["Platform"] = "Android";
        data["VersionId"] = WebServiceParameters.VersionID;
        data["ApiKey"] = WebServiceParameters.ApiKey;
	
		return WebRequester.Send("initgame", data);
    }

    public static WebResult SignIn(string email, string password)
    {
        var data = new Dictionary<string, object>();
        data["Email"] = email;
        data["Password"] = password;
        data["DeviceType"] = GetDeviceType();
        data["DeviceId"] = GetDeviceID();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        // When a token is already held, it goes along as MergeTokenId. A null or empty token
        // leaves the key out entirely.
        if (!string.IsNullOrEmpty(AccountHandler.TokenID))
        {
            data["MergeTokenId"] = AccountHandler.TokenID;
        }

        return WebRequester.Send("login", data);
    }

    /// <summary>
    /// Sends email and password credentials together with the Facebook access token and the device
    /// fields.
    /// </summary>
    public static WebResult LinkAccountToFacebook(string email, string password, string fbAccessToken)
    {
        var data = new Dictionary<string, object>();
        data["Email"] = email;
        data["Password"] = password;
        data["DeviceType"] = GetDeviceType();
        data["DeviceId"] = GetDeviceID();
        data["FbAccessToken"] = fbAccessToken;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("linkaccountfb", data);
    }

    /// <summary>
    /// Unlike SignIn, this call never adds a MergeTokenId, even when a token is held.
    /// </summary>
    public static WebResult SignInWithFacebook(string fbAccessToken)
    {
        var data = new Dictionary<string, object>();
        data["FbAccessToken"] = fbAccessToken;
        data["DeviceType"] = GetDeviceType();
        data["DeviceId"] = GetDeviceID();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("loginfb", data);
    }

    /// <summary>
    /// Needs no session, only the email, and includes the current language code.
    /// </summary>
    public static WebResult ResetPassword(string email)
    {
        var data = new Dictionary<string, object>();
        data["Email"] = email;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();

        return WebRequester.Send("initiatepasswordreset", data);
    }

    /// <summary>
    /// Uses the same optional MergeTokenId rule as SignIn and passes 40 as the third argument to
    /// Send.
    /// </summary>
    public static WebResult CreateUser(string email, string password, string firstName, string lastName)
    {
        var data = new Dictionary<string, object>();
        data["Email"] = email;
        data["Password"] = password;
        data["FirstName"] = firstName;
        data["LastName"] = lastName;
        data["DeviceType"] = GetDeviceType();
        data["DeviceId"] = GetDeviceID();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        if (!string.IsNullOrEmpty(AccountHandler.TokenID))
        {
            data["MergeTokenId"] = AccountHandler.TokenID;
        }

        // Logs only whether a token exists, never the token itself.
        Debug.Log("Token id set: " + !string.IsNullOrEmpty(AccountHandler.TokenID));

        return WebRequester.Send("createuser", data, 40.0f);
    }

    /// <summary>
    /// Sends no MergeTokenId and passes 30 as the third argument to Send.
    /// </summary>
    public static WebResult CreateUserFacebook(string fbAccessToken)
    {
        var data = new Dictionary<string, object>();
        data["FbAccessToken"] = fbAccessToken;
        data["DeviceType"] = GetDeviceType();
        data["DeviceId"] = GetDeviceID();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("createuserfb", data, 30.0f);
    }

    /// <summary>
    /// TokenId is sent unconditionally, so a null token is placed in the payload as null.
    /// </summary>
    public static WebResult GetAccountInfo()
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("accountinfo", data);
    }

    /// <summary>
    /// New values that are null or empty are left out, while the current password is always sent.
    /// For example, ("pw", "NewName", null, null) produces TokenId, DisplayName, Password, ApiKey
    /// and LanguageCode.
    /// </summary>
    public static WebResult ChangeAccountInfo(string currentPassword, string newDisplayName, string newEmail, string newPassword)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        if (!string.IsNullOrEmpty(newDisplayName))
            data["DisplayName"] = newDisplayName;
        if (!string.IsNullOrEmpty(newEmail))
            data["Email"] = newEmail;
        if (!string.IsNullOrEmpty(newPassword))
            data["NewPassword"] = newPassword;
        data["Password"] = currentPassword;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();

        return WebRequester.Send("changeaccountinfo", data);
    }

    /// <summary>
    /// Carries no TokenId; the Facebook access token is the only account field.
    /// </summary>
    public static WebResult ChangeAccountInfoFacebook(string fbAccessToken)
    {
        var data = new Dictionary<string, object>();
        data["FbAccessToken"] = fbAccessToken;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();

        return WebRequester.Send("changeaccountinfofb", data);
    }

    // -----------------------------------------------------
    // ------------------ Challenge WebServices ------------

    public static WebResult ListChallenges()
    {
        var data = new Dictionary<string, object>();

        // A logged-out caller sends no TokenId key at all rather than an empty one.
        if (AccountHandler.IsLoggedIn)
            data["TokenId"] = AccountHandler.TokenID;

        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();
		
        return WebRequester.Send("listchallenges", data);
    }

    /// <summary>
    /// Builds the same payload as ListChallenges but sends it to a different endpoint.
    /// </summary>
    public static WebResult ListChallengeIDs()
    {
        var data = new Dictionary<string, object>();

        if (AccountHandler.IsLoggedIn)
            data["TokenId"] = AccountHandler.TokenID;

        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();
    
        return WebRequester.Send("listchallengeids", data);
    }

    /// <summary>
    /// The id list is placed in the payload as is, and WebRequester handles its serialization.
    /// </summary>
    public static WebResult GetChallengeDetails(List<string> challengeIds)
    {
        var data = new Dictionary<string, object>();

        if (AccountHandler.IsLoggedIn)
            data["TokenId"] = AccountHandler.TokenID;

        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();
        data["ChallengeIds"] = challengeIds;
    
        return WebRequester.Send("getchallengedetails", data);
    }

    // -----------------------------------------------------
    // ------------------ Score WebServices ----------------

    public static WebResult StartGame(string challengeID)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;

        // A null or empty challenge id leaves the ChallengeId key out.
        if (!string.IsNullOrEmpty(challengeID))
            data["ChallengeId"] = challengeID;

        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["VersionId"] = WebServiceParameters.VersionID;

        return WebRequester.Send("startgame", data);
    }

    /// <summary>
    /// Nests the session result under ScoreData, with UsedPlayer and a Shots list. Each shot has
    /// BoostItems, Goal, PickupPoints, LaunchPower and a Targets list. Each target entry holds that
    /// target's Precision, Sprint and Intercept values.
    /// </summary>
    public static WebResult SubmitScore(string sessionID, double score, SessionResult sessionResult)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["SessionId"] = sessionID;
        data["Score"] = score;

        var scoreData = new Dictionary<string, object>();
        scoreData["UsedPlayer"] = sessionResult.mUsedPlayer;
        var shotDataList = new List<object>();
        var shotResults = sessionResult.mShots;
        for (int i = 0; i < shotResults.Length; i++)
        {
            // Null shots are skipped, so an mShots array of length 3 with a null middle entry
            // sends two shots.
            if (shotResults[i] == null)
                continue;

            var shotData = new Dictionary<string, object>();
            shotData["BoostItems"] = shotResults[i].CreateBoostList();
            shotData["Goal"] = shotResults[i].mGoal;
            shotData["PickupPoints"] = shotResults[i].mPickupScore;
            shotData["LaunchPower"] = shotResults[i].mLaunchPower;
            var precisionList = new List<Dictionary<string, object>>();
            for (int j = 0; j < shotResults[i].mScoreResults.Length; j++)
            {
                var precisionData = new Dictionary<string, object>();
                precisionData["Precision"] = shotResults[i].mScoreResults[j].Precision;
                // The key is named Sprint, but its value is read from the Spin field.
                precisionData["Sprint"] = shotResults[i].mScoreResults[j].Spin;
                precisionData["Intercept"] = shotResults[i].mScoreResults[j].Intercept;

                precisionList.Add(precisionData);
            }
            shotData["Targets"] = precisionList;
            shotDataList.Add(shotData);
        }
        scoreData["Shots"] = shotDataList;
        data["ScoreData"] = scoreData;
    
        return WebRequester.Send("submitscore", data, 40.0f);
    }

    // -----------------------------------------------------
    // ------------------ Transaction + Store WebServices --

    public static WebResult GetCredits(bool getRecentTransactions)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        // Only a true value adds the key; false sends no GetRecentTransactions entry.
        if (getRecentTransactions == true)
            data["GetRecentTransactions"] = getRecentTransactions;

        return WebRequester.Send("getcredits", data);
    }

    public static WebResult GetPrices()
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("getprices", data);
    }

    /// <summary>
    /// Unlike GetPrices, this call also sends the language code.
    /// </summary>
    public static WebResult GetItems()
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["LanguageCode"] = NeoLanguageManager.GetLanguageCode();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("getitems", data);
    }

    public static WebResult InitiateTransactionAlipay(string marketItemId)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["MarketItemId"] = marketItemId;
        // Currency and transaction type are fixed for this call rather than taken as parameters.
        data["Currency"] = "CNY";
        data["TransactionType"] = "AliPay";
        data["ApiKey"] = WebServiceParameters.ApiKey;

        // Logs every field except TokenId and ApiKey, one "data[key] = value" line each.
        string temp = "Parameters: ";
        foreach (var item in data)
        {
            if (item.Key == "TokenId" || item.Key == "ApiKey")
                continue;
            temp += "\n\tdata[" + item.Key + "] = " + item.Value;
        }
        Debug.Log(temp);
        return WebRequester.Send("initiatetransaction", data);
    }

    /// <summary>
    /// Sends the client's expected total with the item list, under ExpectedPriceToPay.
    /// </summary>
    public static WebResult BuyItems(string gameSessionID, List<string> items, int expectedPrice)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["GameSessionId"] = gameSessionID;
        data["Items"] = items;
        data["ExpectedPriceToPay"] = expectedPrice;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("buyitems", data);
    }

    /// <summary>
    /// Builds the same payload as BuyItems; only the endpoint differs.
    /// </summary>
    public static WebResult BuyItemsWithPoints(string gameSessionID, List<string> items, int expectedPrice)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["GameSessionId"] = gameSessionID;
        data["Items"] = items;
        data["ExpectedPriceToPay"] = expectedPrice;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("buyitemswithpoints", data);
    }

    /// <summary>
    /// The verification object is passed through untouched for WebRequester to serialize, and the
    /// request goes to the Android credit endpoint.
    /// </summary>
    public static WebResult AddCredits(long credits, object verificationData)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["Credits"] = credits;
        data["VerificationData"] = verificationData;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("addcreditsandroid", data);
    }

    // -----------------------------------------------------
    // ------------------ Player Asset WebServices ---------
    public static WebResult ListMarketItems()
    {
        var data = new Dictionary<string, object>();

        // As with the challenge listings, TokenId is added only while logged in.
        if (AccountHandler.IsLoggedIn)
            data["TokenId"] = AccountHandler.TokenID;

        data["ApiKey"] = WebServiceParameters.ApiKey;
		
        return WebRequester.Send("listmarketitems", data);
    }

    public static WebResult GetTitleScore()
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("gettitlescore", data);
    }

    // -----------------------------------------------------
    // ------------------ Notification WebServices ---------
    public static WebResult SubscribeToNotifications(string deviceId, string service=null, string appId=null)
    {
        // Service and ServiceAppId are optional and are omitted when null or empty.
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["DeviceId"] = deviceId;

        if (!string.IsNullOrEmpty(service))
            data["Service"] = service;
        if (!string.IsNullOrEmpty(appId))
            data["ServiceAppId"] = appId;

        // Works on a copy so that removing TokenId and ApiKey for the log does not remove them
        // from the sent payload.
        var logData = new Dictionary<string, object>(data);
        logData.Remove("TokenId");
        logData.Remove("ApiKey");
        Debug.Log("Notification JSON: " + ToJson(logData));
        return WebRequester.Send("subscribenotifications", data);
    }

    public static WebResult UnsubscribeToNotifications(string pushwooshID)
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;
        // The parameter is sent under the DeviceId key, the same key that SubscribeToNotifications
        // uses.
        data["DeviceId"] = pushwooshID;

        return WebRequester.Send("unsubscribenotifications", data);
    }

    // Utilities
    public static WebResult ListPlayerAssets()
    {
        // Sends only the API key, with no token or language code.
        var data = new Dictionary<string, object>();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("listplayerassets", data);
    }

    public static WebResult GetNewsFeed()
    {
        var data = new Dictionary<string, object>();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("getnews", data);
    }

    /// <summary>
    /// Sends the session token and API key to the getuserid endpoint.
    /// </summary>
    public static WebResult GetUserID()
    {
        var data = new Dictionary<string, object>();
        data["TokenId"] = AccountHandler.TokenID;
        data["ApiKey"] = WebServiceParameters.ApiKey;

        return WebRequester.Send("getuserid", data);
    }

    // -----------------------------------------------------
    // ------------------ Language Handler WebServices -----

    public static WebResult GetLanguageData()
    {
        var data = new Dictionary<string, object>();
        data["ApiKey"] = WebServiceParameters.ApiKey;

        // Passes 40 as the third argument to Send, like CreateUser and SubmitScore.
        return WebRequester.Send("getlocalisationtexts", data, 40.0f);
    }

    // -----------------------------------------------------
    // ------------------ Victory Handler WebServices ------------

    public static WebResult QueryVictories()
    {
        // Sends the API key and token to the listwonchallenges endpoint.
        var data = new Dictionary<string, object>();
        data["ApiKey"] = WebServiceParameters.ApiKey;
        data["TokenId"] = AccountHandler.TokenID;

        return WebRequester.Send("listwonchallenges", data);
    }

    /// <summary>
    /// Uses MiniJSON to serialize the dictionary. In this class it serves only the notification log
    /// line.
    /// </summary>
    private static string ToJson(Dictionary<string, object> data)
    {
        return MiniJSON.Json.Serialize(data);
    }
}
