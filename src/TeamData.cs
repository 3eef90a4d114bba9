/*
 * Holds one team's settings as plain serializable fields: display and package names, the store ID,
 * languages, live and staging backend URLs and API keys, the asset bundle URL format, and IDs for
 * other services. It has no logic, and every field is read and written directly.
 */
using System;

/// <summary>
/// Inspector data of one team: names, store and backend addresses, keys and languages, read
/// through the getters of QuaroLiaControl.
/// </summary>
[Serializable]
public class TeamData
{
	public Team Team;
	public string TeamName;
	public string TeamDomain;
	public string ProductName;
	public string PackageName;
	public string ITunesAppID;
	public AvailableLanguage Languages = new AvailableLanguage();

	/// <summary>
	/// Each backend setting comes as a pair, one value for live and one for staging.
	/// </summary>
	public string URLLive;
	public string URLStaging;
	public string APIKeyLive;
	public string APIKeyStaging;
	public int BackendVersion;
	public string AssetBundleURLFormatAndroid;
	public string AndroidLicenseKey;
	public string RemoveFromIAPTitle;
	public string GoogleConsoleProductId;
	public bool StrikerPrefixProductIds;

	public string FacebookAppID;
	public string FacebookPageID;
	public string FacebookAppNamespace;
	public string FacebookDisplayName;
	public string AnalyticsTrackingId;
	public string PushwooshAppID;
	public string PushwooshAppIDTest;
	public string PushwooshProjectID;
	public string AmazonPushAppId;
	public string ApplifierAndroidGameID;
	public string ApplifierIOSGameID;
	public string ApplifierAndroidZoneID;
	public string ApplifierIOSZoneID;
}
