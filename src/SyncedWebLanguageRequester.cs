/*
 * Downloads translation tables for each available language and the current team from a web host,
 * and answers text lookups from them. One persistent instance keeps a static table of
 * WebSyncedLanguage entries keyed "<language>_<team>". Refresh runs at Start and on resume; it
 * adds missing entries and starts an UpdateLanguage coroutine for each entry that is not busy.
 * UpdateLanguage reads version.txt and, when its number exceeds the stored version, reads
 * language.txt and parses it with CSVParser. A TimeOut coroutine disposes each request after ten
 * seconds and marks its DisposeIndicator, so a cut-off result is ignored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SyncedWebLanguageRequester : MonoBehaviour {

	public string langUrl = "http://www.translations-host.example/wp-content/asstets201201/_translations/_skc";

	/// <summary>
	/// Set by the first Awake; until then the static lookups return null or false.
	/// </summary>
	public static SyncedWebLanguageRequester Instance = null;
	static Dictionary<string, WebSyncedLanguage> Languages = new Dictionary<string, WebSyncedLanguage>();
	
	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			Languages = new Dictionary<string, WebSyncedLanguage>();
		}
		
		if (Instance != this) {
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
		Refresh();
	}

	void AddLanguageIfNotAdded(string language)
	{
		if (!Languages.ContainsKey(language + "_" + QuaroLiaControl.Team.ToString())) 
		{
				string key = "language_synced_" + language;
				if (!PlayerPrefs.HasKey(key))
				{
						WebSyncedLanguage newLanguage = new WebSyncedLanguage(language,QuaroLiaControl.Team.ToString(), PlayerPrefs.GetString(key));
						Languages.Add(newLanguage.mLanguageKey, newLanguage);
				}
		}
	}

	public void Refresh()
	{
		if (Instance == null)
				return;

		string[] availableLanguages = QuaroLiaControl.AvailableLanguages;
				
		for (int i = 0; i < availableLanguages.Length; i++) {
			DebugManager.Log("SLang", "Did recive lang: " + availableLanguages[i] + "from QuaroLiaControl.AvailableLanguages ");
			AddLanguageIfNotAdded(availableLanguages[i]);
		}
		
		foreach(string key in Languages.Keys)
		{
			WebSyncedLanguage lang = Languages[key];
			// StartCoroutine runs UpdateLanguage up to its first yield at once, so the busy flag
			// is already set if another Refresh comes, for example on resume during a download.
			if (lang.mPendingUpdate || lang.mPendingVersionCheck)
					continue;
			StartCoroutine (UpdateLanguage (Languages[key]));
		}
	}
	
	public static void Sync()
	{
		Instance.Refresh();
	}
	
	IEnumerator UpdateLanguage(WebSyncedLanguage language){
		language.mPendingVersionCheck = true;
		WWW versionRequest = new WWW (language.GetBaseURL() + "/" + language.mLanguage + "/version.txt");
		DebugManager.Log ("SLang", language.GetBaseURL() + "/" + language.mLanguage + "/version.txt");
		DisposeIndicator disposeIndicator = new DisposeIndicator ();
		// The timer runs beside the request; if it ends first, it disposes the request and the
		// IsDisposed check below skips the result.
		StartCoroutine (TimeOut (versionRequest, 10f, disposeIndicator));
		yield return versionRequest;
		DebugManager.Log ("SLang", "Should try to update language:" + language);
		language.mPendingVersionCheck = false;
		if (!disposeIndicator.IsDisposed && string.IsNullOrEmpty (versionRequest.error)) {
			int version = 0;
			
			if (int.TryParse (versionRequest.text, out version)) {
				// Example: stored version 0 and version.txt "3" start a download; "0" or
				// non-numeric text does not.
				if (language.mLanguageVersion < version)
				{
					language.mPendingUpdate = true;
					WWW translationDataRequest = new WWW (language.GetBaseURL() + "/" + language.mLanguage + "/language.txt");
					// A fresh indicator keeps the first request's timer, which is still running,
					// from marking this second request as timed out.
					disposeIndicator = new DisposeIndicator ();
					StartCoroutine (TimeOut (translationDataRequest, 10f, disposeIndicator));
					yield return translationDataRequest;
					if (!disposeIndicator.IsDisposed && string.IsNullOrEmpty (translationDataRequest.error)) {
						if (language.mLanguageValues != null)
							language.mLanguageValues.Clear ();
						language.mLanguageValues = CSVParser.parseLanguage (translationDataRequest.text);
					} else {
						if (language.mLanguage == "English")
							DebugManager.Log ("SLang", "Could not load English from: " + language.GetBaseURL() + "/" + language + "/language.txt");
					}
				
					language.mPendingUpdate = false;
				}
			} else {
				DebugManager.Log ("SLang", "Could not parse version number for language from web");
			}
		}
		else {
			DebugManager.Log ("SLang", "========Could not load language from web");
		}
		// Texts are refreshed after every check, whether or not anything was downloaded.
		TextGetTag.UpdateAllTexts();
		FitSpriteTextFontSize.FitAllTexts();
	}
	
	void OnApplicationPause(bool pauseStatus) {
		// Runs only on resume; entries still checking or downloading are skipped by Refresh.
		if (pauseStatus == false)
		{
			DebugManager.Log("SLang", "====== refreshing languages!");
			Refresh();		
		}
	}
	
	IEnumerator TimeOut(WWW requestRoutine, float timeOut, DisposeIndicator indicator)
	{
		yield return new WaitForSeconds(timeOut);
		indicator.Disposed();
		requestRoutine.Dispose();
	}
	
	public static bool HasKey(string key)
	{
		if (Instance == null)
			return false;
		// Entries are stored as "<language name>_<team>", e.g. "English_" plus the team name.
		string usedLanguage = NeoLanguageManager.UseLanguageName + "_" + QuaroLiaControl.Team.ToString();
		if (Languages.ContainsKey(usedLanguage) == false)
			return false;
		return Languages[usedLanguage].HasKey(key);
	}
	
	/// <summary>
	/// Returns null when there is no instance, no entry for the current language and team, or no
	/// such key, which includes the time before the table's first download; HasKey checks the same
	/// chain.
	/// </summary>
	public static string Get(string key)
	{
		if (Instance == null)
			return null;
		string language = NeoLanguageManager.UseLanguageName + "_" + QuaroLiaControl.Team.ToString();
		if (Languages.ContainsKey(language) == false)
			return null;
		
		WebSyncedLanguage usedlanguage = (WebSyncedLanguage)Languages[language];
		if (usedlanguage.HasKey(key) == false)
			return null;
		
		return usedlanguage.GetValue(key);
	}
	
	public static bool DefaultHasKey(string key)
	{
		if (Instance == null)
			return false;
		// Uses the fixed language "English" for the fallback lookup, with the same key format as
		// HasKey.
		string usedLanguage = "English_" + QuaroLiaControl.Team.ToString();
		if (Languages.ContainsKey(usedLanguage) == false)
			return false;
		return Languages[usedLanguage].HasKey(key);
	}
	
	public static string DefaultGet(string key)
	{
		if (Instance == null)
			return null;
		string language = "English_" + QuaroLiaControl.Team.ToString();
		if (Languages.ContainsKey(language) == false)
			return null;
		if (((WebSyncedLanguage)Languages[language]).HasKey(key) == false)
			return null;
		return ((WebSyncedLanguage)Languages[language]).GetValue(key);
	}
}

/// <summary>
/// State for one language and team: the parsed table, the last known version and the two busy flags
/// Refresh uses to avoid starting a second coroutine.
/// </summary>
public class WebSyncedLanguage
{
		public Dictionary<string,string> mLanguageValues;
		public int mLanguageVersion;
		public string mTeam;
		public string mLanguage;
		public string mLanguageKey;
		public bool mPendingUpdate;
		public bool mPendingVersionCheck;
		public WebSyncedLanguage(string language, string team, string toPars)
		{
			DebugManager.Log("SLang", "======Language set in WebSyncedLanguage:" + language);
			DebugManager.Log("SLang", "======" + PlayerPrefs.GetString("UsedLanguage"));
			DebugManager.Log("SLang", "======" + team);
			
			this.mLanguage = language;
			this.mLanguageKey = language + "_" + team;
			this.mTeam = team;
			// PlayerPrefs keys put the team first, e.g. "<team>_English_web_version", unlike
			// mLanguageKey, which puts the language first.
			string keyVersion = team + "_" + language + "_web_version";
			string keyLanguage = team + "_" + language + "_web";

			// A missing version is stored as 0, which means no data has been downloaded.
			if (!PlayerPrefs.HasKey(keyVersion))
			{
				mLanguageVersion = 0;
				PlayerPrefs.SetInt(keyVersion, mLanguageVersion);
			}

			int webVersion = PlayerPrefs.GetInt (keyVersion);

			//If 0, we havent downloaded actual data 
			if (webVersion != 0)
			{
				if (PlayerPrefs.HasKey (keyLanguage) || mLanguageVersion != 0)
				{
					string savedLanguage = PlayerPrefs.GetString(keyLanguage);
					CSVParser.parseLanguage(savedLanguage);
				}
			}
		}
		
		public string GetBaseURL()
		{
				
				// UpdateLanguage appends "/<language>/version.txt" or "/<language>/language.txt"
				// to this base, which ends in "/_" plus the lowercased team name.
				return SyncedWebLanguageRequester.Instance.langUrl + "/_" + mTeam.ToLower();
		}
		
		public void Download()
		{
		}
		

		
		public bool HasKey(string key)
		{
				// Returns false while mLanguageValues is null, which lasts until the first
				// download has been parsed.
				if (mLanguageValues == null || mLanguageValues.ContainsKey(key) == false)
						return false;
				return true;
		}
		
		public string GetValue(string key)
		{
				// Throws KeyNotFoundException for an absent key, so callers check HasKey first, as
				// Get and DefaultGet do.
				return mLanguageValues[key];
		}
}
/// <summary>
/// Lets UpdateLanguage tell a request disposed by TimeOut from one that finished; each request gets
/// its own indicator.
/// </summary>
public class DisposeIndicator
{
		public DisposeIndicator()
		{
				IsDisposed = false;
		}
		public bool IsDisposed {get; private set;}
		
		public void Disposed()
		{
				IsDisposed = true;
		}
}
