/*
 * Central static settings for the web layer: the request timeout, session values, and URLs and
 * keys read through from QuaroLiaControl. UserID and CurrentlySelectedChallengeID cache their
 * value in a field and save each assignment to PlayerPrefs, reloading from there when the field is
 * empty.
 */
using UnityEngine;

public class WebServiceParameters
{
    private const string APIPath = "api/";

    /// <summary>
    /// Seconds; WebRequester uses this when a caller passes a negative timeout.
    /// </summary>
    public const float TimeOut = 30;

    public static bool Online = false;

    public static double Form = 0;

    public static string SessionID = string.Empty;
    static string mUserID = string.Empty;
    static string mCurrentlySelectedChallengeID = string.Empty;

    static string BaseURL
    {
        get { return QuaroLiaControl.BackendURL; }
    }

    public static string ApiKey
    {
        get { return QuaroLiaControl.BackendAPIKey; }
    }

    public static long VersionID
    {
        get { return QuaroLiaControl.BackendVersion; }
    }

    public static string PublicAndroidIABKey
    {
        get { return QuaroLiaControl.AndroidLicenseKey; }
    }

    public static string RemoveFromIAPTitle
    {
        get
        {
            return QuaroLiaControl.RemoveFromIAPTitle;
        }
    }

    public static string FacebookAndroidLink
    {
        get { return QuaroLiaControl.FacebookURL; }
    }

    public static string FacebookIOSLink
    {
        get { return QuaroLiaControl.FacebookURL; }
    }

    public static string FacebookDefaultLink
    {
        get { return "http://game-site.example/"; }
    }

    public static string URL
    {
        // Each relative request path is appended to this value, which is the base URL followed by
        // "api/".
        get { return BaseURL + APIPath; }
    }

    public static string UserID
    {
        get
        {
            // While the field is empty, each access reads PlayerPrefs again, so assigning an empty
            // string behaves the same as never setting a value.
            if (mUserID == string.Empty)
            {
                mUserID = PlayerPrefs.GetString("UserID", string.Empty);
            }

            return mUserID;
        }
        set
        {
            mUserID = value;
            PlayerPrefs.SetString("UserID", mUserID);
        }
    }

    public static string CurrentlySelectedChallengeID
    {
        get
        {
            if (mCurrentlySelectedChallengeID == string.Empty)
            {
                mCurrentlySelectedChallengeID = PlayerPrefs.GetString("CurrentlySelectedChallengeID", string.Empty);
            }

            return mCurrentlySelectedChallengeID;
        }
        set
        {
            mCurrentlySelectedChallengeID = value;
            PlayerPrefs.SetString("CurrentlySelectedChallengeID", mCurrentlySelectedChallengeID);
        }
    }

    public static bool OnlineAndConnected
    {
        // Requires both the Online flag and a reachable network; either one alone gives false.
        get { return Online && Application.internetReachability != NetworkReachability.NotReachable; }
    }
}
