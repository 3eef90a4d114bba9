/*
 * Holds localised strings in memory, keyed first by language and then by tag, and tracks the
 * current language. Data loads lazily on first use. The copy under the persistent data path is
 * preferred; otherwise the Resources files are read and then written to the persistent path, so
 * later loads read that copy. CheckUpdate compares a stored version number and, when the server's
 * is newer, replaces all data and rewrites the persistent copy. Get resolves a tag in the current
 * language, then in English, and otherwise returns the tag itself.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Linq;
using MiniJSON;

public static class NeoLanguageManager
{
	
	/// <summary>
	/// Null means nothing is loaded yet. Every public reader calls Load when it finds null.
	/// </summary>
	private static Dictionary<string, Dictionary<string, string>> mData = null;
	/// <summary>
	/// Key into mData, normally a two-letter code such as "fr".
	/// </summary>
	private static string mLanguage; 
	public static string UsedLanguage
	{
		get
		{ 
			return mLanguage; 
		}
	}
	public static string UseLanguageName
	{
		get
		{
			return GetLanguageFromCode(UsedLanguage);
		}
	}
	
	private const string LANGUAGE_VERSION_KEY = "YggLanguageVersion";
	private const string SELECTED_LANGUAGE_KEY = "YggSelectedLanguage";
	
	private const string EMPTY_TAG = "MISSING";
	
	
	/// <summary>
	/// Tags of the current language, sorted ordinally. CreateKeyArray rebuilds them when the
	/// language or the data changes.
	/// </summary>
	private static string[] mKeys;
	public static string[] Keys
	{
		get
		{
			return mKeys;
		}
	}
	
	/// <summary>
	/// Delegate that triggers when a new language is loaded
	/// </summary> 
	public static Action OnChangeLanguage;
		
	/// <summary>
	/// Checks to see if our language needs updating,
	/// and initiates the update handshake if it does.
	/// </summary>
	/// <param name="versionNumber">
	/// Version number.
	/// </param>
	public static void CheckUpdate(int versionNumber) 
	{
		if(!ShouldUpdateTo(versionNumber))
		{
			return;
		}
		Debug.Log ("Requested language update.");
		// The stored version is only written when a successful response is handled. A failed
		// request therefore lets a later CheckUpdate try again.
		WebServices.GetLanguageData().OnCompleteEvent += LanguagesFromServerHandler;
	}
	
	/// <summary>
	/// Gets the list of languages that we have data for
	/// Used when showing the "change language" options
	/// </summary>
	/// <returns>
	/// The available languages.
	/// </returns>
	public static string[] GetAvailableLanguages()
	{
		if(mData == null)
		{ 
			Load ();
		}
		// Names come out in the dictionary's enumeration order, which is not a defined order.
		string[] temp = new string[mData.Keys.Count];
		int x = 0;
		foreach(string s in mData.Keys)
		{
			temp[x++] = s;
		}
		return temp;
	}
	
	/// <summary>
	/// Sets the language. 
	/// </summary>
	/// <param name="language">
	/// The language name. e.g. "English"
	/// </param>
	/// <returns>
	/// Whether the load was successful.
	/// </returns>
	public static bool SetLanguage(string language)
	{ 
		// Example: " French " is trimmed and mapped to "fr", and it is accepted only if "fr" data
		// is loaded. Any unrecognised name maps to "en".
		language = language.Trim();
		if(mData == null)
		{
			Load();
		}
		language = GetLanguageCode(language);
		if(!mData.ContainsKey(language))
		{
			Debug.LogError ("Failed to load language: " + language);
			return false;
		}

		mLanguage = language;
		CreateKeyArray();
		// The code is persisted so that LoadUsedLanguage picks it on the next start.
		PlayerPrefs.SetString(SELECTED_LANGUAGE_KEY, mLanguage);
		if(OnChangeLanguage != null)
		{
			OnChangeLanguage();
		}
		return true;
	}
	
	/// <summary>
	/// Gets the specified tag from the selected language database.
	/// </summary>
	/// <param name="tag">
	/// Tag.
	/// </param>
	/// <returns>
	/// The localized string.
	/// </returns>
	public static string Get(string tag)
	{
		if(mData == null) 
		{
			Load ();
		}
		
		// The placeholder is substituted in the tag itself before lookup, so a tag may embed the
		// team domain.
		tag = tag.Replace("<teamdomain>", QuaroLiaControl.TeamDomain);
		
		string val = Get(mLanguage, tag);
		// Missing and empty values both fall through, because AddLanguage stores empty texts as
		// null. Example: a tag absent from both the current language and "en" is returned
		// unchanged and shows as-is.
		if(string.IsNullOrEmpty(val))
		{
			val = Get("en", tag);
		}
		if(string.IsNullOrEmpty(val))
		{
			val = tag;
		}
		
		return val;
	}
	
	private static string Get(string language, string tag)
	{
		// Returns null instead of throwing when the language, the data or the tag is absent.
		if(!string.IsNullOrEmpty(language) && mData != null && mData.ContainsKey(language) && mData[language].ContainsKey(tag))
		{
			return mData[language][tag];
		}
		return null;
	}
	
	/// <summary>
	/// Gets the code for the chosen language.
	/// </summary>
	/// <returns>
	/// The language code.
	/// </returns>
	public static string GetLanguageCode()
	{
		// Accepts mLanguage either as a two-letter code, returned in lower case, or as a known
		// full name. Any other value yields an empty string.
		if(!string.IsNullOrEmpty(mLanguage))
		{
			if(mLanguage.Length == 2)
			{
				return mLanguage.ToLower();
			}
			switch(mLanguage)
			{
			case "English":
				return "en";
			case "French":
				return "fr";
			case "Portuguese":
				return "pt";
			case "Spanish":
				return "es";
			case "Catalan":
				return "ca";
			case "Italian":
				return "it";
			case "Chinese":
				return "zh";
			}
			
		}
		
		return string.Empty;
	}
	
	/// <summary>
	/// Maps full English names only. Any other input, including a code such as "fr", is logged and
	/// returns "en".
	/// </summary>
	public static string GetLanguageCode(string language)
	{
		switch(language)
		{
		case "English":
			return "en";
		case "French":
			return "fr";
		case "Portuguese":
			return "pt";
		case "Spanish":
			return "es";
		case "Catalan":
			return "ca";
		case "Italian":
			return "it";
		case "Chinese":
			return "zh";
		}
		
		Debug.Log("=======> Missing language code for language: " + language);
		return "en";
	}
	
	/// <summary>
	/// Inverse of the name mapping. An unknown code is logged and returned unchanged.
	/// </summary>
	public static string GetLanguageFromCode(string languageCode)
	{
		switch(languageCode)
		{
		case "en":
			return "English";
		case "fr":
			return "French";
		case "pt":
			return "Portuguese";
		case "es":
			return "Spanish";
		case "ca":
			return "Catalan";
		case "it":
			return "Italian";
		case "zh":
			return "Chinese";
		}
		
		Debug.LogError("Missing language code for language: " + languageCode);
		return languageCode;
	}
	
	/// <summary>
	/// Gathers all language tags starting with a string.
	/// Usually used to gather hint tags, e.g. "HINT" -
	/// returns tags "HINT_0", "HINT_1", etc.
	/// </summary>
	/// <returns>
	/// The tags that start with the string.
	/// </returns>
	/// <param name='tagStart'>
	/// Tag start.
	/// </param>
	public static string[] GetAllTagsStartingWith(string tagStart)
	{
		if(mData == null)
		{
			Load ();
		}
		if(string.IsNullOrEmpty(mLanguage)
		|| !mData.ContainsKey(mLanguage)
		|| mData[mLanguage] == null)
		{
			Debug.LogWarning("LanguageManager.GetAllTagsStartingWith failed because something is null.");
			return new string[] {};
		}
		// Only the current language's tags are searched, so hints missing there are not found even
		// if English has them.
		return mData[mLanguage].Keys.Where(key => key.StartsWith(tagStart)).ToArray();
	}
	
	/// <summary>
	/// Gets a random hint from all of our available HINTs.
	/// </summary>
	/// <returns>
	/// The random hint.
	/// </returns>
	public static string GetRandomHint()
	{
		string[] hints = GetAllTagsStartingWith("HINT");
		// With no hint tags this returns an empty string. The integer overload of Random.Range
		// excludes its upper bound, so every index it picks is valid.
		if(hints.Length == 0) return string.Empty;
		return Get(hints[UnityEngine.Random.Range(0, hints.Length)]);
	}
	
	#region Loading
	
	private static void Load()
	{ 
		// A fresh dictionary is installed before reading, so AddLanguage has a target and any
		// earlier data is discarded.
		mData = new Dictionary<string, Dictionary<string, string>>();
		// The saved or system language is settled first, so the key-array check below has a
		// language to look up.
		if(mLanguage == null)
		{ 
			LoadUsedLanguage();
		}
		
		//1) See if we have PersistantData folder to load from
		//2) Load fresh from our data
		if(!LoadFromPersistent ())
		{
			LoadFromResources();
		}
		if(mData.ContainsKey(mLanguage))
		{
			CreateKeyArray();
		}
	}
	
	private static void LoadUsedLanguage()
	{
		// A stored choice wins over the system language.
		mLanguage = PlayerPrefs.GetString(SELECTED_LANGUAGE_KEY, string.Empty);
		if(!string.IsNullOrEmpty(mLanguage))
		{
			return;
		}
		
		// The system language enum's name, such as "French", is mapped to a code. Unmapped names
		// come back as "en", and the length check keeps the result two characters long.
		mLanguage = GetLanguageCode(Application.systemLanguage.ToString ());
		if(mLanguage.Length != 2)
		{
			mLanguage = "en";

		}
		PlayerPrefs.SetString(SELECTED_LANGUAGE_KEY, mLanguage);
	}
	
	private static void LoadFromResources()
	{
		TextAsset availLanguages = Resources.Load("AvailableLanguages") as TextAsset;
		if(availLanguages == null)
		{
			Debug.LogError ("Could not find AvailableLanguages.txt in Resources.");
			return;
		}
		// One language per line. Each non-empty line is trimmed and names a TextAsset that holds
		// that language's JSON.
		string[] languages = availLanguages.text.Split("\n".ToCharArray());
		for(int i = 0; i < languages.Length; i++)
		{
			if(string.IsNullOrEmpty(languages[i]))
			{
				continue;
			}
			languages[i] = languages[i].Trim();
			TextAsset langData = Resources.Load(languages[i]) as TextAsset;
			if(langData == null)
			{
				Debug.LogError ("Could not find Language: " + languages[i]);
				continue;
			}
			AddLanguage(languages[i], langData.text);
		}
		// Writing the persistent copy here means the next Load takes the persistent branch.
		WriteToPersistent();
		if(OnChangeLanguage != null)
		{
			OnChangeLanguage();
		}
	}
	
	private static bool LoadFromPersistent()
	{
		// The index file's presence alone decides the branch. True is returned even if no listed
		// language loads, and Resources are then not read.
		if(!File.Exists (Application.persistentDataPath + "/Languages/AvailableLanguages.txt"))
		{
			return false;
		}
		string[] languages = File.ReadAllLines (Application.persistentDataPath + "/Languages/AvailableLanguages.txt");
		for(int i = 0; i < languages.Length; i++)
		{
			if(string.IsNullOrEmpty(languages[i]))
			{
				continue;
			}
			languages[i] = languages[i].Trim();
			// Each language lives in its own "<name>.txt" file next to the index.
			string path = Application.persistentDataPath + "/Languages/" + languages[i] + ".txt";
			if(!File.Exists (path))
			{
				Debug.LogError ("Could not find persistent language: " + languages[i] + " at " + path);
				continue;
			}
			AddLanguage(languages[i], File.ReadAllText (path));
		}
		if(OnChangeLanguage != null)
		{
			OnChangeLanguage();
		}
		return true;
	}
	
	private static void WriteToPersistent()
	{
		if(!Directory.Exists(Application.persistentDataPath + "/Languages"))
		{
			Directory.CreateDirectory(Application.persistentDataPath + "/Languages");
		}
		
		if(Application.isEditor)
		{
			string path = Application.dataPath + "/Resources";
			if(!Directory.Exists(path))
				Directory.CreateDirectory(path);
		}
		
		
		string split = string.Empty;
		string languages = string.Empty;
		// Each language is written as one JSON object, named after its mData key. An index then
		// lists the keys one per line with no trailing newline, and UTF8Encoding(true) writes a
		// byte-order mark.
		foreach(KeyValuePair<string, Dictionary<string, string>> pair in mData)
		{
			languages += pair.Key + "\n";
			split = Json.Serialize(pair.Value);
			File.WriteAllText (Application.persistentDataPath + "/Languages/" + pair.Key + ".txt", split, new UTF8Encoding(true));
		}
		//AvailableLanguages
		languages = languages.TrimEnd("\n".ToCharArray());
		File.WriteAllText(Application.persistentDataPath + "/Languages/AvailableLanguages.txt", languages, new UTF8Encoding(true));
	}
	 
	private static void CreateKeyArray()
	{
		// Requires mData to contain mLanguage. Every caller either checks this first or has just
		// validated it.
		mKeys = new string[mData[mLanguage].Keys.Count];
		int i = 0;
		foreach(string s in mData[mLanguage].Keys){
			mKeys[i++] = s;
		}
		Array.Sort(mKeys, StringComparer.Ordinal);
	}
	
	private static void AddLanguage(string language, string data)
	{
		if(mData == null)
		{
			Debug.LogError ("Attempted to add language, but data dictionary was null");
			return;
		}
		if(string.IsNullOrEmpty(language))
		{
			Debug.LogError ("Attempted to add language, but language name was null");
			return;
		}
		if(string.IsNullOrEmpty(data))
		{
			Debug.LogError ("Attempted to add language " + language + " but it was null");
			return;
		}
		object temp = Json.Deserialize(data);
		
		Dictionary<string, object>deserialized = temp as Dictionary<string, object>;
		if(temp == null)
		{
			Debug.LogError ("Attempted to add language " + language + " but json parsing returned null");
			return;
		}
		if(deserialized == null)
		{
			Debug.LogError ("Attempted to add language " + language + " but json result could not be casted");
			return;
		}
		language = language.Trim();
		// A language already present under the same name is replaced wholesale, not merged.
		mData[language] = new Dictionary<string, string>();
		foreach(string key in deserialized.Keys)
		{
			// Null or empty texts are stored as null, so Get falls back to English or to the tag.
			if(deserialized[key] == null || string.IsNullOrEmpty(deserialized[key].ToString()))
			{
				mData[language][key] = null;
			}
			else
			{
				mData[language][key] = deserialized[key].ToString();
			}
		}
	}
	
	private static bool ShouldUpdateTo(int versionNumber)
	{
		// With no stored version the default of -1 makes any version from 0 up trigger an update.
		// Example: a stored 3 updates for 4 but not for 3.
		return PlayerPrefs.GetInt(LANGUAGE_VERSION_KEY, -1) < versionNumber;
	}
	
	#endregion
	
	#region Updating
	private static void LanguagesFromServerHandler(WebResult result)
	{
		if(!result.Success)
		{
			Debug.LogWarning("Language updated failed: " + result.Error);
			return;
		}
		
		Debug.Log ("Handling server language response");
		Dictionary<string, Dictionary<string,string>> updated = new Dictionary<string, Dictionary <string,string>>();
		// Expects Data["Texts"] to map language keys to objects that map tags to strings. Any
		// other shape throws on these casts.
		Dictionary<string, object>languages = (Dictionary<string, object>)result.Data["Texts"];
		foreach(string key in languages.Keys)
		{
			Debug.Log ("Handling langauge: " + key);
			Dictionary<string, object>texts = (Dictionary<string, object>)languages[key];
			Dictionary<string, string> tags = new Dictionary<string, string>();
			foreach(string tag in texts.Keys)
			{
				tags[tag] = (string)texts[tag];
			}
			updated[key] = tags;
		}
		if(updated != null)
		{
			// The version is stored from "LanguageVersionId" before the new data is applied.
			PlayerPrefs.SetInt(LANGUAGE_VERSION_KEY, int.Parse(result.Data["LanguageVersionId"].ToString()));
			UpdateLanguages(updated);
		}
		Debug.Log("Language handling completed");
	}
	
	private static void UpdateLanguages(Dictionary<string, Dictionary<string, string>> newData)
	{
		// Server data replaces everything. A language absent from the response is dropped from
		// memory and from the rewritten index.
		mData = newData;
		// If the current language is missing from the new data, Keys keeps its old contents.
		if(mLanguage != null && mData.ContainsKey(mLanguage))
		{
			CreateKeyArray();
		}
		WriteToPersistent();
		if(OnChangeLanguage != null)
		{
			OnChangeLanguage();
		}
	}
	
	#endregion
}
