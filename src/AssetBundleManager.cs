/*
 * Loads six player asset bundles, each either from Resources or downloaded with a cache version,
 * and turns each one into a PlayerAssets set of textures and a skin tone. Initialize takes each
 * bundle's source from saved PlayerPrefs data, from an offline Resources fallback, or from a URL
 * built from a format string. The overload that takes BundleData fills in empty entries the same
 * way and saves the network entries. LoadingProcess sets a countdown to the bundle count, and each
 * load lowers it through ReduceWaiting; at zero, Status becomes UP and OnInitializationDone fires
 * once. GetPlayerAsset then returns a loaded set by index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SCWebLocator;
using Object = UnityEngine.Object;

/// <summary>
/// Picks assets by substring of the object name, taking the first match in LoadAll order; a missing
/// texture is logged and left null.
/// </summary>
public class PlayerAssets
{
    public Texture Tex_Happy { get; private set; }
    public Texture Tex_Normal { get; private set; }
    public Texture Tex_Sad { get; private set; }
    public Texture Tex_Card { get; private set; }
    public SkinTone Skin { get; private set; }

    public PlayerAssets(AssetBundle bundle)
    {
        Object[] allObjects = bundle.LoadAll();

        Tex_Happy = FindContains("happy", allObjects) as Texture;
        Tex_Normal = FindContains("normal", allObjects) as Texture;
        Tex_Sad = FindContains("sad", allObjects) as Texture;
        Tex_Card = FindContains("card", allObjects) as Texture;

        if (Tex_Happy == null)
        {
            Debug.LogError("Missing happy texture");
        }
        if (Tex_Normal == null)
        {
            Debug.LogError("Missing normal texture");
        }
        if (Tex_Sad == null)
        {
            Debug.LogError("Missing sad texture");
        }
        if (Tex_Card == null)
        {
            Debug.LogError("Missing card texture");
        }

        Object skinObj = FindContains("skin", allObjects);

        if(skinObj == null)
        {
            Debug.LogError("Missing skin indicator object");
        }
        else
        {
            // The tone comes from the name of the first object containing "skin": "light" gives
            // Light, otherwise "dark" gives Dark, otherwise Medium; "skin_dark" gives Dark.
            string objName = skinObj.name;
            Skin = SkinTone.Medium;
            if(objName.Contains("light"))
            {
                Skin = SkinTone.Light;
            }
            else if(objName.Contains("dark"))
            {
                Skin = SkinTone.Dark;
            }
        }

        // Unload(false) releases the bundle but keeps the objects already loaded, so the textures
        // stay usable.
        bundle.Unload(false);
    }

    private Object FindContains(string contains, Object[] from)
    {
        for (int i = 0; i < from.Length; i++)
        {
            if (from[i].name.Contains(contains))
            {
                return from[i];
            }
        }
        return null;
    }
}

/// <summary>
/// Holds the location and cache version of one bundle; FromResources marks a Resources path instead
/// of a URL.
/// </summary>
public class BundleData
{
	public bool FromResources{get; private set;}
    public string URL { get; private set; }
    public int Version { get; private set; }

	public BundleData(object data)
	{
		// Expects a dictionary with "url" and "version" keys; any other object makes the cast
		// throw.
		var dictionary = (Dictionary<string, object>)data;
		URL = dictionary["url"].ToString();
		Version = int.Parse(dictionary["version"].ToString());
	}

	public BundleData(string url, int version)
	{
		URL = url;
		Version = version;
	}

	private const string DATA_DIVIDER = "|-|";

	public BundleData(string data)
	{
		// Parses the GetDataString form: "3|-|bundles/p0" gives Version 3 and URL "bundles/p0".
		// Any other piece count logs an error and leaves URL null and Version 0.
		var split = data.Split(new string[]{DATA_DIVIDER}, StringSplitOptions.RemoveEmptyEntries);
		if(split.Length != 2)
		{
			Debug.LogError("Invalid data string!");
			return;
		}

		Version = int.Parse(split[0]);
		URL = split[1];
	}

	public BundleData(string resourceLocation, bool fromResources)
	{
		if(!fromResources)
		{
			Debug.LogError("fromResources is false while using the FromResource constructor, something is wrong.");
		}
		// FromResources is set to true whatever the argument says; Version stays 0.
		FromResources = true;
		URL = resourceLocation;
	}

	public string GetDataString()
	{
		// Produces the form that the string constructor reads back.
		return Version + DATA_DIVIDER + URL;
	}
}

public class AssetBundleManager : MonoBehaviour
{
    private const int PLAYER_COUNT = 6;
	private const string KEY_PREFIX = "PlayerBundle";
    private static PlayerAssets[] mPlayerAssets;
    private static int mWaiting = 0;
	private static BundleData[] mBundleData = null;

    private static AssetBundleManager mInstance;
    /// <summary>
    /// AddComponent runs Awake at once, which sets mInstance before the return.
    /// </summary>
    private static AssetBundleManager Instance
    {
        get
        {
			if(mInstance == null)
			{
				new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>();
			}
            return mInstance;
        }
    }

    private void Awake()
    {
        // The first instance is kept across scene loads; any later one destroys its own
        // GameObject.
        if (mInstance == null)
        {
            mInstance = this;
        }

        if (mInstance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public static event Action OnInitializationDone;

    public static WebserviceStatus Status{get; private set;}

    public static void Initialize()
    {
        // Status stays WAITING until ReduceWaiting reaches zero.
        Status = WebserviceStatus.WAITING;
        mPlayerAssets = new PlayerAssets[PLAYER_COUNT];
		CreateBundleURLData();
    }

	public static void Initialize(BundleData[] bundleData)
	{
		mPlayerAssets = new PlayerAssets[PLAYER_COUNT];
		mBundleData = bundleData;
		// Every entry must be non-null here, since its URL is read directly.
		ComplementBundleData();
		
		// Save the info we used for future offline play
		for (int i = 0; i < mBundleData.Length; i++)
		{
			// Resources entries are not saved, so a later online start does not reuse an offline
			// fallback.
			if (!mBundleData[i].FromResources)
			{
				PlayerPrefs.SetString(KEY_PREFIX + i, mBundleData[i].GetDataString());
			}
		}

		LoadingProcess();
	}
	
	public static PlayerAssets GetPlayerAsset(int index)
	{
		if (mPlayerAssets == null || mPlayerAssets.Length == 0)
		{
			Debug.LogError("AssetBundleManager not yet initialized");
			return null;
		}

		if (index < 0 || index >= mPlayerAssets.Length)
		{
			Debug.LogError("Index out of range");
			return null;
		}
		
		return mPlayerAssets[index];
	}

	private static void CreateBundleURLData()
	{
		mBundleData = new BundleData[PLAYER_COUNT];
		for (int i = 0; i < mBundleData.Length; i++)
		{
			var key = KEY_PREFIX + i;
			// Saved data comes first. With no network, the Resources fallback is used, named for
			// example "PlayerBundle2ios" on iPhone or "PlayerBundle2android" elsewhere. Otherwise
			// the URL format has <X> replaced by the index, with version -1.
			if (PlayerPrefs.HasKey(key))
			{
				mBundleData[i] = new BundleData(PlayerPrefs.GetString(key));
			}
			else if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				mBundleData[i] = new BundleData(
					key + 
					(Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android"), true);
			}
			else
			{
				mBundleData[i] = new BundleData(QuaroLiaControl.AssetBundleURLFormat.Replace("<X>", i.ToString()), -1);
			}
		}
			
		LoadingProcess();
	}

	private static void ComplementBundleData()
	{
		for (int i = 0; i < mBundleData.Length; i++)
		{
			if(string.IsNullOrEmpty(mBundleData[i].URL))
			{
				var key = KEY_PREFIX + i;
				if (PlayerPrefs.HasKey(key))
				{
					mBundleData[i] = new BundleData(PlayerPrefs.GetString(key));
					Debug.Log("Complemented data to playerpref key: " + PlayerPrefs.GetString(key));
				}
				else if (Application.internetReachability == NetworkReachability.NotReachable)
				{
					mBundleData[i] = new BundleData(
						key + 
						(Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android"), true);
				}
				else
				{
					var url = QuaroLiaControl.AssetBundleURLFormat.Replace("<X>", i.ToString());
					mBundleData[i] = new BundleData(url, -1);
					Debug.Log("Complemented data to use url: " + url);
				}
			}
		}
	}

	private static void LoadingProcess()
	{
		// The countdown is set before any load starts because Resources loads finish inside this
		// loop; with zero entries nothing lowers it and the event never fires.
		mWaiting = mBundleData.Length;
		for (int i = 0; i < mBundleData.Length; i++)
		{
			if(mBundleData[i] == null)
			{
				Debug.LogError("BundleData " + i + " is null");
				ReduceWaiting();
				continue;
			}

			if(mBundleData[i].FromResources)
			{
				LoadBundleFromResources(i, mBundleData[i]);
			}
			else
			{
				// The coroutine runs on the singleton, which is created on first use.
				Instance.StartCoroutine(Instance.LoadAssetsFromURL(mBundleData[i], i));
			}
		}
	}
	
	private static void LoadBundleFromResources(int index, BundleData data)
	{
		var bundle = Resources.Load<AssetBundle>(data.URL);
		if (bundle == null)
		{
			Debug.LogError("AssetBundleManager failure: no bundle in Resources named " + data.URL);
			ReduceWaiting();
			return;
		}
		AddAssets(index, bundle);
	}

    private IEnumerator LoadAssetsFromURL(BundleData data, int index)
    {
        WWW www = WWW.LoadFromCacheOrDownload(data.URL, data.Version);
        yield return www;
        HandleAssetResult(index, www);
        // Disposed only after HandleAssetResult has read assetBundle.
        www.Dispose();
    }
    
    private void HandleAssetResult(int index, WWW www)
    {
        // A failed download still counts down and leaves its slot null.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogError("AssetBundleManager failure: \n\tURL: " + www.url + 
				"\n\tError message: " + www.error + "\n\tMake sure that the game manager is properly set up");
			TextScrollPopups.LaunchSmallPopup("Error retrieving player " + index + ".\nCheck the output log for more information", true, "AssetBundleManager failure");
            ReduceWaiting();
            return;
        }

        if (www.assetBundle == null)
        {
            Debug.LogError("AssetBundleManager failure: AssetBundle is null");
            ReduceWaiting();
            return;
        }

        AddAssets(index, www.assetBundle);
    }

    private static void AddAssets(int index, AssetBundle bundle)
    {
        mPlayerAssets[index] = new PlayerAssets(bundle);
        ReduceWaiting();
    }

    private static void ReduceWaiting()
    {
        mWaiting--;
        // Each bundle lowers the count once, failures included, so completion does not mean every
        // slot is filled; GetPlayerAsset returns null for a failed index.
        if (mWaiting <= 0)
        {
            Status = WebserviceStatus.UP;
            if (OnInitializationDone != null)
            {
                OnInitializationDone();
            }
            // Handlers are cleared after firing, so they run once per initialization.
            OnInitializationDone = null;
        }
    }

    /// <summary>
    /// Returns the first i from 0 to 5 whose "player"+i occurs in the name, so "player12" gives 1.
    /// </summary>
    private static int FindIndex(string name, int defaultValue)
    {
        for (int i = 0; i < PLAYER_COUNT; i++)
        {
            if (name.Contains("player" + i.ToString()))
            {
                return i;
            }
        }
        Debug.LogWarning("Could not find index in string " + name);
        return defaultValue;
    }
}
