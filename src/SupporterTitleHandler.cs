/*
 * Tracks the player's supporter score and the title index it earns. Both are cached in statics
 * that load from PlayerPrefs on first read and save on every set. The titles come from a fixed
 * table of fifteen thresholds in ascending order. UpdateRequest fetches the score from a web
 * service when logged in and online; its callback passes the score to UpdateScore, which works out
 * the title again and queues a toast only when the index goes up.
 */
using UnityEngine;


public class SupporterTitleHandler {
	private static int mCurrentTitle = -1;
    public static int CurrentTitle
    {
		get
		{
			// -1 means not yet loaded, so the first read goes to PlayerPrefs and later reads use
			// the cached value.
			if( mCurrentTitle == -1 )
			{
				mCurrentTitle = PlayerPrefs.GetInt( "TitleIndex", 0 );
			}
			return mCurrentTitle;
		}
		set
		{
			mCurrentTitle = value;
			PlayerPrefs.SetInt( "TitleIndex", mCurrentTitle );
		}
	}
    
	private static double mSupporterTitleScore = -1;
	public static double SupporterTitleScore
    {
		get
		{
			// This uses the same -1 marker, so a real score of -1 would be reloaded from
			// PlayerPrefs on every read.
			if( mSupporterTitleScore == -1d )
			{
				mSupporterTitleScore = PlayerPrefs.GetFloat( "SupporterTitle", 0f );
			}
			return mSupporterTitleScore;
		}
		set
		{
			mSupporterTitleScore = value;
			// PlayerPrefs stores a float here, so the saved score keeps only about seven
			// significant digits.
			PlayerPrefs.SetFloat ( "SupporterTitle", (float)mSupporterTitleScore );
		}
    }
	
	private static SupporterTitle[] mSupporterTitles;
	private static SupporterTitle[] Titles
    {
		get
		{
			if( mSupporterTitles == null )
				BuildTitleArray();
			return mSupporterTitles;
		}
    }
	
	public static string GetTitle()
    {
		// CurrentTitle is used as an index with no check, so it must lie within the fifteen
		// entries.
		return Titles[CurrentTitle].mName;
    }	
   
	private static void BuildTitleArray()
    {
		mSupporterTitles = new SupporterTitle[15];
		
		int idx = 0;
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_0", 0d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_1", 100d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_2", 500d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_3", 2000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_4", 5000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_5", 10000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_6", 25000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_7", 50000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_8", 100000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_9", 150000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_10", 200000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_11", 250000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_12", 500000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_13", 750000d );
		mSupporterTitles[idx++] = new SupporterTitle( "PROFILE_SUPPORTER_TITLE_14", 1000000d );
    }
    
	private static void CalculateTitle()
	{
		double val = SupporterTitleScore;
		// Scans from the highest threshold down and takes the first one met. A score of 7,000
		// fails 10,000 and stops at 5,000, giving index 4. A negative score meets no threshold and
		// leaves the index as it was.
		for( int i = Titles.Length - 1; i >= 0; i-- )
		{
			if( val >= Titles[ i ].mScore )
			{
				CurrentTitle = i;
				break;
			}
		}
	}
	
	public static void UpdateScore( double score )
	{
		// The old index is captured before the score changes so that a rise can be detected; a
		// lower score can lower the index without any toast.
		int before = CurrentTitle;
		SupporterTitleScore = score;
		CalculateTitle();
		if( CurrentTitle > before )
		{
			ToastManager.QueueToast( NeoLanguageManager.Get( "TOAST_NEW_TITLE_TITLE" ),
			                         NeoLanguageManager.Get( "TOAST_NEW_TITLE_DESC" ) + " " +
			                         Titles[ CurrentTitle ].mName + "!" );
		}
	}
	
	public static void UpdateRequest()
	{
		if( !AccountHandler.IsLoggedIn || !WebServiceParameters.Online ) return;
		
		var res =  WebServices.GetTitleScore();
		res.OnCompleteEvent += UpdateDone;
	}
	
	private static void UpdateDone( WebResult result )
	{
		// Detaches this handler from the result first, including when the request failed.
		result.OnCompleteEvent -= UpdateDone;
		
		if( !result.Success )
		{
			return;
		}
				
		if( result.Data.ContainsKey( "TitleScore" ) )
		{
			// The value is turned into text and then parsed, so any numeric type in the data
			// works; text that is not a number makes double.Parse throw.
			SupporterTitleHandler.UpdateScore( double.Parse( result.Data[ "TitleScore" ].ToString() ) );
		}
	}
}
