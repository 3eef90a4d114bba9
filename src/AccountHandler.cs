/*
 * Keeps the signed-in account state in static fields backed by PlayerPrefs. It runs email and
 * Facebook sign-in, sign-up, account linking and account changes through WebServices. Each public
 * action first passes CanSendRequest, which raises the spinner count, then starts a request whose
 * completion handler calls HandleCommon to copy the token, name, score and wallet values from the
 * response. A failure goes to HandleError, which lowers the spinner, shows a popup and raises
 * OnLoginFailed, while sign-in, sign-up and merge successes end in LoggedIn. Facebook actions
 * first get an access token from AccountFacebook and keep it for a later MergeAccounts call.
 */
using System;
using UnityEngine;

public static class AccountHandler
{
	/// <summary>
	/// Empty means not yet read, so the TokenID getter goes back to PlayerPrefs on every call while
	/// the stored token is empty.
	/// </summary>
	private static string mTokenID = string.Empty;
	private static string mDisplayName = string.Empty;

	/// <summary>
	/// -1 marks a value not yet read from PlayerPrefs; after the first get or set it holds 0 or 1.
	/// </summary>
	private static int mIsLoggedInWithFacebook = -1;

    /// <summary>
    /// Holds the last token from any of the three token callbacks; MergeAccounts sends it, so it is
    /// null until a Facebook token has been acquired.
    /// </summary>
    private static string mFacebookToken;
    /// <summary>
    /// Set by SignUp and not cleared in this class, so any later successful result without a
    /// DisplayName also takes this value.
    /// </summary>
    private static string mPotentialDisplayName = string.Empty;
    /// <summary>
    /// Filled from the EmailExists response and handed to GUISignInManager.EnterToLink when the
    /// user picks the link choice.
    /// </summary>
    private static string mMergeEmail;

	public static string TokenID
	{
		get
		{
			if (mTokenID == string.Empty)
			{
				mTokenID = PlayerPrefs.GetString("AccountTokenID", string.Empty);
			}
			return mTokenID;
		}
		private set
		{
			mTokenID = value;
			PlayerPrefs.SetString("AccountTokenID", mTokenID);
		}
	}

	public static string DisplayName
	{
		get
		{
			// Reads PlayerPrefs on every get and falls back to the localized guest name when the
			// key is absent; the field only mirrors that read.
			mDisplayName = PlayerPrefs.GetString("AccountDisplayName", NeoLanguageManager.Get("DISPLAY_NAME_GUEST"));
			return mDisplayName;
		}
		private set
		{
			mDisplayName = value;
			PlayerPrefs.SetString("AccountDisplayName", mDisplayName);
		}
	}

	public static bool IsLoggedInWithFacebook
	{
		get
		{
			if(mIsLoggedInWithFacebook == -1)
			{
				mIsLoggedInWithFacebook = PlayerPrefs.GetInt("AccountFBLoggedIn", 0);
			}
			return mIsLoggedInWithFacebook > 0;
		}
		private set
		{
			mIsLoggedInWithFacebook = value ? 1 : 0;
			PlayerPrefs.SetInt("AccountFBLoggedIn", mIsLoggedInWithFacebook);
		}
	}

	public static bool IsLoggedIn
	{
		// Depends only on the token, so a true Facebook flag with no token still counts as logged
		// out.
		get { return !string.IsNullOrEmpty(TokenID); }
	}

	public static event Action OnLoggedIn;
	public static event Action<string> OnLoginFailed;
	public static event Action OnAccountInfoRetrievedEvent;
	public static event Action<string> OnAccountInfoRetrievedFailedEvent;

	public static void SignIn(string email, string password)
	{
		if(!CanSendRequest(email, password))
		{
			return;
		}

		WebServices.SignIn(email, password).OnCompleteEvent += OnSignIn;
	}

	public static void SignUp(string email, string password, string firstName, string lastName)
	{
		if (!CanSendRequest(email, password, firstName, lastName))
		{
			return;
		}

        // With firstName "A" and lastName "B", this stores "B A".
        mPotentialDisplayName = lastName + " " + firstName;
		WebServices.CreateUser(email, password, firstName, lastName).OnCompleteEvent += OnSignUp;
	}

    public static void SignInFacebook()
	{
		if (!CanSendRequest())
		{
			return;
		}

		AccountFacebook.AcquireToken(OnFacebookTokenSignIn);
	}

	public static void SignUpFacebook()
	{
		if (!CanSendRequest())
		{
			return;
		}

		AccountFacebook.AcquireToken(OnFacebookTokenSignUp);
	}

	public static void MergeAccounts(string email, string password)
	{
		if(!CanSendRequest())
		{
			return;
		}

		// No arguments go to CanSendRequest, so only reachability is checked; email and password
		// are sent as given.
		WebServices.LinkAccountToFacebook(email, password, mFacebookToken).OnCompleteEvent += OnMerge;
	}

	public static void UpdateFacebookInfo()
	{
		if (!CanSendRequest())
		{
			return;
		}

		AccountFacebook.AcquireToken(OnFacebookChangeInfo);
	}

	public static void ChangeAccountInfo(string currentPassword, string newDisplayName = null, string newEmail = null, string newPassword = null)
	{
		if (!CanSendRequest())
		{
			return;
		}

		WebServices.ChangeAccountInfo(currentPassword, newDisplayName, newEmail, newPassword).OnCompleteEvent += OnChangeAccountInfo;
	}

	public static void SignOut()
	{
		// The three setters write their keys, then DeleteAll wipes every PlayerPrefs key,
		// including the saved bundle data and the tutorial flag; the static fields keep the reset
		// values.
		TokenID = string.Empty;
		DisplayName = string.Empty;
		IsLoggedInWithFacebook = false;

		Wallet.SetCredits(0, true);

		SupporterTitleHandler.UpdateScore(0);


		PlayerPrefs.DeleteAll();
		LoadingController.Load((int)SceneType._00PreLogin);
	}

	private static void OnSignIn(WebResult result)
	{
		// HandleCommon runs before the success check; it balances the spinner raised in
		// CanSendRequest on success, and HandleError does on failure.
		HandleCommon(result, true);

		if(!result.Success)
		{
			HandleError(result.Error);
			return;
		}

		TextScrollPopups.LaunchSmallPopup("POPUP_SIGNED_IN_SUCCESSFULLY_DESC", false);
		LoggedIn();
	}

	private static void OnSignUp(WebResult result)
	{
		HandleCommon(result, true);

		if (!result.Success)
		{
			HandleError(result.Error);
			return;
		}

		// Runs after HandleCommon has copied Credits, so it compares the balance just received; at
		// exactly 500, WelcomeReward.GiveReward(500) is called.
		if(Wallet.Credits == 500)
		{
			WelcomeReward.GiveReward(500);
		}

		PlayGlow.SetGlowState(true);

		TextScrollPopups.LaunchSmallPopup("POPUP_SIGN_UP_SUCCESSFUL_DESC", false);
		LoggedIn();
	}

	private static void OnSignInFacebook(WebResult result)
	{
		HandleCommon(result, true);

		if (!result.Success)
		{
			// Some Facebook errors start a follow-up request instead of ending the action, so the
			// spinner stays raised until that request ends.
			HandleFBSignInError(result);
			return;
		}

		TextScrollPopups.LaunchSmallPopup("POPUP_SIGNED_IN_SUCCESSFULLY_DESC", false);
		LoggedIn();
	}

	private static void OnSignUpFacebook(WebResult result)
	{
		HandleCommon(result, true);

		if (!result.Success)
		{
			HandleFBSignUpError(result);
			return;
		}

		if (Wallet.Credits == 500)
		{
			WelcomeReward.GiveReward(500);
		}

		PlayGlow.SetGlowState(true);

		TextScrollPopups.LaunchSmallPopup("POPUP_SIGN_UP_SUCCESSFUL_DESC", false);
		LoggedIn();
	}

	private static void OnFBInfoUpdate(WebResult result)
	{
		// false skips the shop and purchase initialization run by the sign-in paths; on success
		// nothing else happens after HandleCommon.
		HandleCommon(result, false);

		if(!result.Success)
		{
			HandleError(result.Error);
			return;
		}
	}

	private static void OnMerge(WebResult result)
	{
		HandleCommon(result, true);

		if (!result.Success)
		{
			HandleError(result.Error);
			return;
		}

		// A merge success shows no popup, unlike sign-in and sign-up.
		LoggedIn();
	}

	private static void OnChangeAccountInfo(WebResult result)
	{
		HandleCommon(result, false);

		if (!result.Success)
		{
			HandleError(result.Error);
			return;
		}

		TextScrollPopups.LaunchSmallPopup("POPUP_ACCOUNT_CHANGED_SUCCESS_DESC", true);
		MenuManager.GoToMenuScreen("_02MainMenu");
	}

	private static void OnFacebookTokenSignIn(string accessToken)
	{
		// A null or empty token sends no request, and HandleError lowers the spinner raised by the
		// public action.
		if(!string.IsNullOrEmpty(accessToken))
		{
			mFacebookToken = accessToken;
			WebServices.SignInWithFacebook(accessToken).OnCompleteEvent += OnSignInFacebook;
		}
		else
		{
			HandleError("FBNotLoggedIn");
		}
	}

	private static void OnFacebookTokenSignUp(string accessToken)
	{
		if (!string.IsNullOrEmpty(accessToken))
		{
			mFacebookToken = accessToken;
			WebServices.CreateUserFacebook(accessToken).OnCompleteEvent += OnSignUpFacebook;
		}
		else
		{
			HandleError("FBNotLoggedIn");
		}
	}

	private static void OnFacebookChangeInfo(string accessToken)
	{
		if(!string.IsNullOrEmpty(accessToken))
		{
			mFacebookToken = accessToken;
			WebServices.ChangeAccountInfoFacebook(accessToken).OnCompleteEvent += OnFBInfoUpdate;
		}
		else
		{
			HandleError("FBNotLoggedIn");
		}
	}

	private static void HandleFBSignInError(WebResult result)
	{
		// A sign-in with no matching account is retried as a Facebook sign-up with a fresh token;
		// the spinner from SignInFacebook stays up until that sign-up ends.
		if(result.Error == "IncorrectCredentials")
		{
			AccountFacebook.AcquireToken(OnFacebookTokenSignUp);
		}
		else
		{
			HandleError(result.Error);
		}
	}

	private static void HandleFBSignUpError(WebResult result)
	{
		// HandleError is not called on this path, so the spinner is lowered here; the popup's B
		// choice opens linking and its A choice does nothing.
		if(result.Error == "EmailExists")
		{
			SpinningFootballManager.DecreaseSpinningFootball();
			if(result.Data.ContainsKey("Email"))
			{
				mMergeEmail = result.Data["Email"].ToString();
			}
			var req = new ChoicePopups.ChoicePopupRequest();
			req.A_Choice = null;
			req.B_Choice = LinkAccounts;
			req.Title = "MERGE_ACCOUNTS_TITLE";
			req.Text = "MERGE_ACCOUNTS_TEXT";
			req.UseTags = true;
			req.UseSymbols = true;
			ChoicePopups.RequestPopup(req);
		}
		else if(result.Error == "UserExists")
		{
			// An already-registered user turns the sign-up into a sign-in, which can itself return
			// IncorrectCredentials and go back to sign-up.
			AccountFacebook.AcquireToken(OnFacebookTokenSignIn);
		}
		else
		{
			HandleError(result.Error);
		}
	}

	private static void LinkAccounts()
	{
		GUISignInManager.EnterToLink(mMergeEmail);
	}

	/// <summary>
	/// Every argument must be non-empty and the network reachable. The spinner count goes up
	/// first, and HandleError or the final successful result lowers it once.
	/// </summary>
	private static bool CanSendRequest(params string[] data)
	{
		SpinningFootballManager.IncreaseSpinningFootball();

		// Any null or empty argument stops the request; calls with no arguments skip this check.
		for (int i = 0; i < data.Length; i++)
		{
			if(string.IsNullOrEmpty(data[i]))
			{
				HandleError("EmptyData");
				return false;
			}
		}

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			HandleError("NoInternet");
			return false;
		}

		return true;
	}

	private static void HandleCommon(WebResult result, bool doInitialization)
	{
		// Failures lower the spinner in HandleError, or go on to another request of the same action.
		if (!result.Success)
		{
			return;
		}

		SpinningFootballManager.DecreaseSpinningFootball();

		if(result.Data.ContainsKey("TokenId"))
		{
			TokenID = (string)result.Data["TokenId"];
		}

		if(result.Data.ContainsKey("DisplayName"))
		{
			DisplayName = (string)result.Data["DisplayName"];
		}
        else if(!string.IsNullOrEmpty(mPotentialDisplayName))
        {
            DisplayName = mPotentialDisplayName;
        }

		if(result.Data.ContainsKey("SupporterTitleScore"))
		{
			// Numbers are parsed from their string form, so a non-numeric value throws
			// FormatException and skips every step after it.
			SupporterTitleHandler.UpdateScore(double.Parse(result.Data["SupporterTitleScore"].ToString()));
		}
		else
		{
			SupporterTitleHandler.UpdateRequest();
		}

		if(result.Data.ContainsKey("Points"))
		{
			Wallet.SetPoints(int.Parse(result.Data["Points"].ToString()));
		}

		if(result.Data.ContainsKey("Credits"))
		{
			Wallet.SetCredits(int.Parse(result.Data["Credits"].ToString()));
		}
		else
		{
			Wallet.UpdateRequest();
		}

		// Only sign-in, sign-up and merge pass true here.
		if(doInitialization)
		{
			ShopItemHandler.Initialize();
			ICInAppPurchase.Initialize();
			ICiOSPreSignUpIAP.ValidateAllTransactions();
		}
	}

	private static void LoggedIn()
	{
		// Subscribers run once and the event is then cleared, so callers must subscribe again
		// before the next login.
		if(OnLoggedIn != null)
		{
			OnLoggedIn();
			OnLoggedIn = null;
		}

		MenuManager.GoToMenuScreen("_02MainMenu");

		ChallengeCache.ClearCache();
    }

    public static void HandleError(string error)
    {
		// Lowers the spinner raised in CanSendRequest, once for each failed action.
		SpinningFootballManager.DecreaseSpinningFootball();

		// EmptyData shows no popup; any unlisted code is passed to the popup as it is.
		switch (error)
		{
			case "NoInternet":
				TextScrollPopups.LaunchSmallPopup("POPUP_NO_INTERNET_DESC", true);
				break;
			case "FBLoginFailed":
				TextScrollPopups.LaunchSmallPopup("POPUP_SIGN_IN_FAIL_DESC", true);
				break;
			case "FBNotLoggedIn":
				TextScrollPopups.LaunchSmallPopup("POPUP_FACEBOOK_NOT_LOGGED_IN_DESC", true);
				break;
			case "FBNoAuthorization":
				TextScrollPopups.LaunchSmallPopup("POPUP_NO_AUTHORIZATION_DESC", true);
				break;
			case "UserExists":
				TextScrollPopups.LaunchSmallPopup("POPUP_ERROR_SIGN_UP_USER_EXISTS", true);
				break;
			case "EmailAddressInUse":
				TextScrollPopups.LaunchSmallPopup("POPUP_DUPLICATE_E-MAIL_DESC", true);
				break;
			case "SignInFail":
				TextScrollPopups.LaunchSmallPopup("POPUP_SIGN_IN_FAIL_DESC", true);
				break;
			case "IncorrectCredentials":
				TextScrollPopups.LaunchSmallPopup("POPUP_INVALID_USER_INFO_DESC", true);
				break;
			case "IncorrectPassword":
				TextScrollPopups.LaunchSmallPopup("POPUP_INCORRECT_PASSWORD_DESC", true);
				break;
			case "InvalidMerge":
				TextScrollPopups.LaunchSmallPopup("POPUP_ERROR_MERGE_FAILED", true);
				break;
			case "EmptyData":
				break;
			default:
				TextScrollPopups.LaunchSmallPopup(error, true);
				break;
		}

		// Raised for every failure, including non-login actions such as ChangeAccountInfo.
		if(OnLoginFailed != null)
		{
			OnLoginFailed(error);
		}
    }

    private static void SetBoolPlayerPrefs(string key, bool value)
    {
        // Stores bool.ToString(), "True" or "False"; GetBoolPlayerPrefs parses that back and
        // throws if the key holds any other string.
        PlayerPrefs.SetString(key, value.ToString());
    }

    private static bool GetBoolPlayerPrefs(string key, bool defaultValue)
    {
        return bool.Parse(PlayerPrefs.GetString(key, defaultValue.ToString()));
    }
}
