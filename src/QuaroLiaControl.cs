/*
 * Keeps one persistent instance whose inspector-set TeamData array, indexed by SelectedTeam, feeds
 * static accessors for team names, store pages, backend endpoints and keys, and third-party
 * service ids. Awake registers the first instance as Instance, destroys any later copy, and fills
 * the static AvailableLanguages list from the selected team's language flags. Most accessors set a
 * negative SelectedTeam to 0 as a side effect and return an empty or default value when the index
 * is past the end of mTeamData. Several accessors switch on CurrentAppStatus or on the running
 * platform to choose which team field to return.
 */
using System;
using UnityEngine;

/// <summary>
/// Per-team set of language flags; each true flag adds one slot to the language list built in
/// QuaroLiaControl.Awake.
/// </summary>
public class AvailableLanguage
{
    public bool English;
    public bool French;
    public bool Portuguese;
    public bool Spanish;
    public bool Catalan;
    public bool Italian;
    public bool Chinese;

    public int NumberOfUsedLanguages
    {
        get
        {
            // Counts the true flags, so a team with only English and Chinese set gives
            // 1+0+0+0+0+0+1 = 2.
            return (English?1:0) + (French?1:0) + (Portuguese?1:0) + (Spanish?1:0) + (Catalan ? 1 : 0) + (Italian ? 1:0) + (Chinese?1:0);
        }
    }
}

public class QuaroLiaControl : MonoBehaviour
{
#region Public_Members
    /// <summary>
    /// Chooses which backend URL and API key the static accessors return; TEST also switches the
    /// Amazon push id and the Google console product id.
    /// </summary>
    public AppStatus	CurrentAppStatus;
	/// <summary>
	/// Index into mTeamData; the getters below reset it to 0 when negative, so reading them can
	/// change this field.
	/// </summary>
	[HideInInspector]
	public int			SelectedTeam;
	/// <summary>
	/// Backend URL for any status other than LIVE, STAGING or TEST; trimmed before it is returned.
	/// </summary>
	public string 		mURLTest;
	/// <summary>
	/// API key for any status other than LIVE, STAGING or TEST; trimmed before it is returned.
	/// </summary>
	public string		mAPIKeyTest;
	public TeamData[]	mTeamData;
    /// <summary>
    /// Built in Awake in the fixed order English, French, Portuguese, Spanish, Catalan, Italian,
    /// Chinese, holding only the enabled names.
    /// </summary>
    public static string[] AvailableLanguages;
#endregion

#region Properties
    /// <summary>
    /// An out-of-range index yields a fresh AvailableLanguage with every flag false, so Awake then
    /// builds an empty AvailableLanguages array.
    /// </summary>
    private AvailableLanguage mAvailableLanguages
    {
        get
        {
            if (SelectedTeam < 0)
            {
                SelectedTeam = 0;
            }
            if (SelectedTeam >= mTeamData.Length)
            {
                return new AvailableLanguage();
            }
            return mTeamData[SelectedTeam].Languages;
        }
    }
    
    /// <summary>
    /// Indexes mTeamData with no range check, so SelectedTeam must already be valid;
    /// AmazonPushAppId, GoogleConsoleProductId and StrikerPrefixProductIds read through this.
    /// </summary>
    public static TeamData CurrentTeamData
    {
        get
        {
            return Instance.mTeamData[Instance.SelectedTeam];
        }
    }

    public static int NumberOfAvailableLanguages
    {
        get
        {
            return Instance.mAvailableLanguages.NumberOfUsedLanguages;
        }
    }

	public static string TeamName
	{
		get
		{
			// Guard shared by the per-team accessors: a negative index becomes 0, and an index
			// past the end returns an empty value.
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			return Instance.mTeamData[Instance.SelectedTeam].TeamName;
		}
	}

	public static string TeamDomain
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			return Instance.mTeamData[Instance.SelectedTeam].TeamDomain;
		}
	}

    /// <summary>
    /// An instance member, so callers need a QuaroLiaControl reference; ProductNameStatic reaches
    /// it through Instance.
    /// </summary>
    public string ProductName
    {
        get
        {
            if (SelectedTeam < 0)		{ SelectedTeam = 0; }
            if(SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].ProductName;
        }
    }
    
    public static string ProductNameStatic
    {
        get
        {
			return Instance.ProductName;
        }
    }

    public string BundleIdentifier
    {
        get
        {
			if (SelectedTeam < 0)		{ SelectedTeam = 0; }
			if (SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            // Returns PackageName as stored, without the Trim applied to it in UpdateURL.
            return mTeamData[SelectedTeam].PackageName;
            
}
    }

    public static AppStatus AppStatus
    {
        get
        {
            return Instance.CurrentAppStatus;
        }
    }

    public static Team Team
    {
        get
        {
            if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			// An out-of-range index gives Team.NONE rather than an entry.
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return Team.NONE; }
            return Instance.mTeamData[Instance.SelectedTeam].Team;
        }
    }

	public static string UpdateURL
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			// Android gets the Play Store page built from the trimmed package name; every other
			// platform, the editor included, gets the App Store page built from ITunesAppID.
			if(Application.platform == RuntimePlatform.Android)
			{
				return "https://play.google.com/store/apps/details?id=" + Instance.mTeamData[Instance.SelectedTeam].PackageName.Trim();
			}
			else
			{
				return "https://itunes.apple.com/app/id" + Instance.mTeamData[Instance.SelectedTeam].ITunesAppID.Trim();
			}
		}
	}

	public static string BackendURL
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			// LIVE and STAGING read per-team fields, TEST returns one fixed address shared by all
			// teams, and any other status falls back to mURLTest.
			switch(Instance.CurrentAppStatus)
			{
				case AppStatus.LIVE:	return Instance.mTeamData[Instance.SelectedTeam].URLLive.Trim();
				case AppStatus.STAGING:	return Instance.mTeamData[Instance.SelectedTeam].URLStaging.Trim();
				case AppStatus.TEST:	return "http://203.0.113.10/Striker/";
				default:				return Instance.mURLTest.Trim();
			}
		}
	}

	public static string BackendAPIKey
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			// Uses the same status switch as BackendURL, so a URL and key read under one
			// CurrentAppStatus belong to the same environment.
			switch(Instance.CurrentAppStatus)
			{
				case AppStatus.LIVE:	return Instance.mTeamData[Instance.SelectedTeam].APIKeyLive.Trim();
				case AppStatus.STAGING:	return Instance.mTeamData[Instance.SelectedTeam].APIKeyStaging.Trim();
				case AppStatus.TEST:	return "YOUR_TEST_API_KEY";
				default:				return Instance.mAPIKeyTest.Trim();
			}
		}
	}

	public static int BackendVersion
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			// An out-of-range team reads as version 0 here, where the string accessors give an
			// empty string.
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return 0; }
			return Instance.mTeamData[Instance.SelectedTeam].BackendVersion;
		}
	}

	public static string AssetBundleURLFormat
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			// Reads the Android field on every platform.
			return Instance.mTeamData[Instance.SelectedTeam].AssetBundleURLFormatAndroid.Trim();
		}
	}

	public static string AndroidLicenseKey
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			return Instance.mTeamData[Instance.SelectedTeam].AndroidLicenseKey.Trim();
		}
	}

    public static string RemoveFromIAPTitle
    {
        get
        {
            if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
            if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
            return Instance.mTeamData[Instance.SelectedTeam].RemoveFromIAPTitle.Trim();
        }
    }

    public string PushwooshAppID
    {
        get
        {
            if (SelectedTeam < 0)		{ SelectedTeam = 0; }
            if (SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].PushwooshAppID.Trim();
        }
    }

    public string PushwooshAppIDTest
    {
        get
        {
            if (SelectedTeam < 0)		{ SelectedTeam = 0; }
            if (SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].PushwooshAppIDTest.Trim();
        }
    }

    public string PushwooshProjectID
    {
        get
        {
            if (SelectedTeam < 0)		{ SelectedTeam = 0; }
            if (SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].PushwooshProjectID.Trim();
        }
    }

    public string FacebookDisplayName
    {
        get
        {
			if(SelectedTeam<0)		{ SelectedTeam = 0; }
			if(SelectedTeam>=mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].FacebookDisplayName.Trim();
        }
    }

    public string FacebookAppID
    {
        get
        {
            if (SelectedTeam < 0)		{ SelectedTeam = 0; }
            if (SelectedTeam >= mTeamData.Length)	{ return string.Empty; }
            return mTeamData[SelectedTeam].FacebookAppID.Trim();
        }
    }
    
    public static string FacebookPageID
    {
        get
        {
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
            return Instance.mTeamData[Instance.SelectedTeam].FacebookPageID.Trim();
        }
    }

    public static string FacebookAppNamespace
    {
        get
        {
            if (Instance.SelectedTeam < 0)		{ Instance.SelectedTeam = 0; }
            if (Instance.SelectedTeam >= Instance.mTeamData.Length)	{ return string.Empty; }
            return Instance.mTeamData[Instance.SelectedTeam].FacebookAppNamespace.Trim();
        }
    }

	public static string FacebookURL
    {
        get
        {
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
 			// The Android player and the Windows editor get the page's web address; every other
 			// platform gets the Facebook app's profile scheme. FacebookPageID runs its own team
 			// guard and trim first.
 			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
                return "http://www.facebook.com/"+FacebookPageID.Trim();
 			else
            return "fb://profile/"+FacebookPageID.Trim();
        
}
	}

	public static string AnalyticsTrackingId
	{
		get
		{
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			return Instance.mTeamData[Instance.SelectedTeam].AnalyticsTrackingId.Trim();
		}
	}

	/// <summary>
	/// Gets the amazon push app id.
	/// </summary>
	/// <value>The amazon push app id.</value>
	public static string AmazonPushAppId
	{
		get
		{
			// In test we use the shared test id com.amazonaws.androidtest
			if(AppStatus == AppStatus.TEST)
			{
				return "com.amazonaws.androidtest";
			}
			// Outside TEST this returns the team's own id, untrimmed.
			return CurrentTeamData.AmazonPushAppId;

		}
	}

	public static string GoogleConsoleProductId
	{
		get
		{
			// TEST returns one fixed id for every team; any other status returns the selected
			// team's id, untrimmed.
			return AppStatus == AppStatus.TEST ? "YOUR_GOOGLE_CONSOLE_PRODUCT_ID" : CurrentTeamData.GoogleConsoleProductId;
		}
	}

	public static bool StrikerPrefixProductIds
	{
		get
		{
			return CurrentTeamData.StrikerPrefixProductIds;
		}
	}

    public static string ApplifierGameID
    {
        get
        {
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
            // Android reads the Android game id; every other platform, the editor included, reads
            // the iOS one.
            if(Application.platform == RuntimePlatform.Android)
            {
                return Instance.mTeamData[Instance.SelectedTeam].ApplifierAndroidGameID.Trim();
            }
            else
            {
                return Instance.mTeamData[Instance.SelectedTeam].ApplifierIOSGameID.Trim();
            }
        }
    }

    public static string ApplifierZoneID
    {
        get
        {
			if(Instance.SelectedTeam<0)		{ Instance.SelectedTeam = 0; }
			if(Instance.SelectedTeam>=Instance.mTeamData.Length)	{ return string.Empty; }
			// Same platform split as ApplifierGameID, so the game id and the zone id always come
			// from one platform's pair.
			if(Application.platform == RuntimePlatform.Android)
            {
                return Instance.mTeamData[Instance.SelectedTeam].ApplifierAndroidZoneID.Trim();
            }
            else
            {
                return Instance.mTeamData[Instance.SelectedTeam].ApplifierIOSZoneID.Trim();
            }
        }
    }
#endregion

#region Static_and_Singleton
	/// <summary>
	/// Set by the first Awake; every static accessor dereferences it, so they throw until a
	/// QuaroLiaControl has awoken.
	/// </summary>
	public static QuaroLiaControl Instance {get; private set;} // there can only be one QuaroLiaControl at at ime
#endregion

#region Private_Methods
    // Use this for initialization
    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }

        // A later copy destroys its whole GameObject and returns before rebuilding
        // AvailableLanguages, so the list stays as the registered instance built it.
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            // Keeps the registered instance alive across scene loads.
            DontDestroyOnLoad(gameObject);
        }

        

        //Setup the available languages when the game is loaded, this is so we can use this is other objects
        AvailableLanguages = new string[mAvailableLanguages.NumberOfUsedLanguages];

        // count is the next free slot. With French and Spanish enabled, French goes to slot 0 and
        // count becomes 1, then Spanish goes to slot 1 and count becomes 2, matching the array
        // length.
        int count = 0;
        count = CheckLangAvail(mAvailableLanguages.English, "English", count);
        count = CheckLangAvail(mAvailableLanguages.French, "French", count);
        count = CheckLangAvail(mAvailableLanguages.Portuguese, "Portuguese", count);
        count = CheckLangAvail(mAvailableLanguages.Spanish, "Spanish", count);
        count = CheckLangAvail(mAvailableLanguages.Catalan, "Catalan", count);
        count = CheckLangAvail(mAvailableLanguages.Italian, "Italian", count);
        count = CheckLangAvail(mAvailableLanguages.Chinese, "Chinese", count);
    }
    /// <summary>
    /// Stores Name at Index and returns Index + 1 when Language is true, and otherwise returns
    /// Index unchanged; the array is sized from the same flags, so writes stay in bounds.
    /// </summary>
    private int CheckLangAvail(bool Language, string Name, int Index)
    {
        if(Language)
        {
            AvailableLanguages[Index] = Name;
            return Index + 1;
        }
        return Index;
    }
#endregion
}
