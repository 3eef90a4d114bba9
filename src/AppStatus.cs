/// <summary>
/// Three status values, TEST, STAGING and LIVE, numbered zero to two.
/// </summary>
public enum AppStatus {
	TEST,
	STAGING,
	LIVE
}
