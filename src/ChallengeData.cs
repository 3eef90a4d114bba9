/*
 * Turns a deserialized challenge list (lists and string-keyed dictionaries) into typed objects.
 * ChallengeList.Parse builds one ChallengeData per entry. Each ChallengeData builds its own
 * rounds, prizes and winner scores, and each ChallengeRound may build a ChallengeDivision, which
 * may in turn hold a ChallengeScoreEntry. Required keys are read directly and throw when missing,
 * while optional ones fall back to defaults. Time-based state (started, active round) is computed
 * once from the clock at construction. Availability comes from the prerequisite fields, and
 * SetAvailability lets callers replace it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeList
{
	/// <summary>
	/// Casts the input to a list and builds one ChallengeData per element, in order. A null or
	/// non-list input throws, and an empty list gives an empty array.
	/// </summary>
	public static ChallengeData[] Parse(object data)
	{
		List<object> rawData = (List<object>)data;
		ChallengeData[] convertedData = new ChallengeData[rawData.Count];
		for (int i = 0; i < convertedData.Length; ++i)
		{
			convertedData[i] = new ChallengeData(rawData[i]);
		}
		return convertedData;
	}
}

/// <summary>
/// Holds one challenge as it was when parsed. The constructor sets every property, and afterwards
/// only mAvailability can change, through SetAvailability.
/// </summary>
public class ChallengeData
{
	public string mChallengeID { get; private set; }
	public string mName { get; private set; }
	public string[] mPrizes { get; private set; }
	public string mRules { get; private set; }
	public ChallengeRound[] mRounds { get; private set; }
	public System.DateTime mStartDate { get; private set; }
	public System.DateTime mEndDate { get; private set; }
	public ChallengeScoreEntry[] Winners { get; private set; }

	public string[] mPrerequisites { get; private set; }
	public string[] mUnmetPrerequisites { get; private set; }
	public bool mPrerequisitesMet { get; private set; }
	public ChallengeAvailability mAvailability { get; private set; }
	public int mCost { get; private set; }
	public bool mHasStarted { get; private set; }
	/// <summary>
	/// Stays -1 when no round is running at construction time; otherwise it is the index of the
	/// first running round.
	/// </summary>
	public int mCurrentActiveRoundIndex { get; private set; }

	public PrizeInfo[] mDetailedPrizes { get; private set; }

	public void SetAvailability(ChallengeAvailability availability)
	{
		mAvailability = availability;
	}

	public ChallengeData(object data)
	{
		// Keys read with the indexer below are required: a missing key throws
		// KeyNotFoundException, and a value of another type throws InvalidCastException.
		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		mChallengeID = (string)parsedData["ChallengeId"];
		mName = (string)parsedData["Name"];
		List<object> prizeList = (List<object>)parsedData["Prizes"];
		mPrizes = new string[prizeList.Count];
		for (int p = 0; p < mPrizes.Length; ++p)
		{
			mPrizes[p] = (string)prizeList[p];
		}

		List<object> detailedPrizeList = (List<object>)parsedData["DetailedPrizes"];
		mDetailedPrizes = new PrizeInfo[detailedPrizeList.Count];
		for (int i = 0; i < mDetailedPrizes.Length; i++)
		{
			mDetailedPrizes[i] = new PrizeInfo(detailedPrizeList[i]);
		}

		mRules = (string)parsedData["Rules"];
		List<object> roundList = (List<object>)parsedData["Rounds"];
		mRounds = new ChallengeRound[roundList.Count];
		for (int r = 0; r < mRounds.Length; ++r)
		{
			mRounds[r] = new ChallengeRound(roundList[r]);
		}

		// AssumeUniversal treats strings without an offset as UTC, and AdjustToUniversal keeps the
		// result in UTC, so it compares correctly against UtcNow.
		mStartDate = System.DateTime.Parse((string)parsedData["StartDate"], null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
		mEndDate = System.DateTime.Parse((string)parsedData["EndDate"], null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
		// Computed once from the clock, so it does not update while the object lives. A challenge
		// whose start equals now counts as started.
		mHasStarted = System.DateTime.UtcNow >= mStartDate;

		mCurrentActiveRoundIndex = -1;
		// Both bounds are exclusive, so a round starting exactly now is not active yet. With
		// rounds A (ended) and B (running), the loop yields 1. If rounds overlap, the earliest
		// listed one wins.
		for (int i = 0; i < mRounds.Length; ++i)
		{
			if (mRounds[i].mStartDate < System.DateTime.UtcNow && mRounds[i].mEndDate > System.DateTime.UtcNow)
			{
				mCurrentActiveRoundIndex = i;
				break;
			}
		}

		// Winners stays null when the key is absent and is an empty array when the list is empty,
		// so callers must handle both cases.
		if (parsedData.ContainsKey("WinnerScores"))
		{
			List<object> winnerList = (List<object>)parsedData["WinnerScores"];
			Winners = new ChallengeScoreEntry[winnerList.Count];
			if (Winners.Length > 0)
			{
				for (int i = 0; i < Winners.Length; ++i)
				{
					Winners[i] = new ChallengeScoreEntry(winnerList[i]);
				}
			}
		}

		// This is the only place AVAILABLE is set. Otherwise mAvailability keeps the enum default
		// unless the prerequisite branch below sets CAN_UNLOCK.
		if (parsedData.ContainsKey("PrerequisitesMet"))
		{
			mPrerequisitesMet = (bool)parsedData["PrerequisitesMet"];
			if (mPrerequisitesMet)
			{
				mAvailability = ChallengeAvailability.AVAILABLE;
			}
		}
		else
		{
			Debug.Log("parsedData did not contain a key for 'PrerequisitesMet'");
		}

		// Also runs when the key was absent, because mPrerequisitesMet then stays false. When
		// prerequisites are met, mPrerequisites and mUnmetPrerequisites stay null.
		if (!mPrerequisitesMet)
		{
			if (parsedData.ContainsKey("Prerequisites"))
			{
				List<object> rawData = (List<object>)parsedData["Prerequisites"];
				mPrerequisites = new string[rawData.Count];
				for (int i = 0; i < mPrerequisites.Length; ++i)
				{
					mPrerequisites[i] = (string)rawData[i];
				}

				// Use the first prerequisite to retrieve a igc cost if it has one
				if (mPrerequisites.Length > 0)
				{
					mAvailability = ChallengeAvailability.CAN_UNLOCK;
					// mCost stays 0 when no shop item matches the GUID.
					ShopItem item = ShopItemHandler.GetItemByGUID(mPrerequisites[0]);
					if(item != null)
					{
						mCost = item.ItemIGCPrice;
					}
				}
			}
			else
			{
				Debug.Log("parsedData did not contain a key for 'Prerequisites'");
			}

			if (parsedData.ContainsKey("UnmetPrerequisites"))
			{
				List<object> rawData = (List<object>)parsedData["UnmetPrerequisites"];
				mUnmetPrerequisites = new string[rawData.Count];
				for (int i = 0; i < mUnmetPrerequisites.Length; ++i)
				{
					mUnmetPrerequisites[i] = (string)rawData[i];
				}
			}
			else
			{
				Debug.Log("parsedData did not contain a key for 'UnmetPrerequisites'");
			}
		}
	}
}

public class ChallengeRound
{
	public string mName { get; private set; }
	public System.DateTime mStartDate { get; private set; }
	public System.DateTime mEndDate { get; private set; }
	public long mQualifyingPlayers { get; private set; }
	public string mType { get; private set; }
	public ChallengeDivision Division { get; private set; }

	public ChallengeRound(object data)
	{
		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		mName = (string)parsedData["Name"];
		mStartDate = System.DateTime.Parse((string)parsedData["StartDate"], null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
		mEndDate = System.DateTime.Parse((string)parsedData["EndDate"], null, System.Globalization.DateTimeStyles.AssumeUniversal | System.Globalization.DateTimeStyles.AdjustToUniversal);
		// The value must already be boxed as a long; a boxed int or double throws
		// InvalidCastException on this unboxing cast.
		mQualifyingPlayers = (long)parsedData["QualifyingPlayers"];
		mType = (string)parsedData["Type"];
		// Division is null when the key is absent. An explicit null value instead produces a
		// ChallengeDivision whose mInitiaited is false and whose other fields keep their defaults.
		if (parsedData.ContainsKey("Division"))
		{
			Division = new ChallengeDivision(parsedData["Division"]);
		}
		else
		{
			Division = null;
		}
	}
}

public class ChallengeDivision
{
	public bool mInitiaited { get; private set; }
	public string mStatus { get; private set; }
	public int mDivisionNumber { get; private set; }
	public double mHighestScore { get; private set; }
	public string mHighestPlayerName { get; private set; }
	public ChallengeScoreEntry mQualifyingScore { get; private set; }
	public double mOwnScore { get; private set; }

	public ChallengeDivision(object data)
	{
		if (data == null)
		{
			mInitiaited = false;
			return;
		}
		mInitiaited = true;

		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		mStatus = (string)parsedData["Status"];
		// Going through ToString accepts a number boxed as any numeric type or as a string. For
		// example, a boxed long 3 becomes "3" and then 3. A missing key gives -1 here and 0 for
		// the scores.
		mDivisionNumber = parsedData.ContainsKey("DivisionNumber") ? int.Parse(parsedData["DivisionNumber"].ToString()) : -1;
		mHighestScore = parsedData.ContainsKey("HighestScore") ? double.Parse(parsedData["HighestScore"].ToString()) : 0.0d;
		mHighestPlayerName = parsedData.ContainsKey("HighestPlayerName") ? (string)parsedData["HighestPlayerName"] : string.Empty;
		// Null when absent, so callers must check it before reading its Score.
		mQualifyingScore = parsedData.ContainsKey("LowestQualifying") ? new ChallengeScoreEntry(parsedData["LowestQualifying"]) : null;
		mOwnScore = parsedData.ContainsKey("Score") ? double.Parse(parsedData["Score"].ToString()) : 0.0d;
	}
}
/// <summary>
/// A name and score pair. Every key is optional and falls back to an empty string or 0.
/// </summary>
public class ChallengeScoreEntry
{
	public string DisplayName { get; private set; }
	public double Score { get; private set; }
	public string App { get; private set; }

	public ChallengeScoreEntry(object data)
	{
		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		DisplayName = parsedData.ContainsKey("DisplayName") ? (string)parsedData["DisplayName"] : string.Empty;
		Score = parsedData.ContainsKey("Score") ? double.Parse(parsedData["Score"].ToString()) : 0.0d;
		App = parsedData.ContainsKey("App") ? (string)parsedData["App"] : string.Empty;
	}
}

public class PrizeInfo
{
	public int PrizeNo { get; private set; }
	public string ShortText { get; private set; }
	public string LongText { get; private set; }
	public string ImageURL { get; private set; }

	public PrizeInfo(object data)
	{
		Dictionary<string, object> parsedData = (Dictionary<string, object>)data;

		// -1 marks a missing prize number; the texts and image fall back to empty strings.
		PrizeNo = parsedData.ContainsKey("PrizeNo") ? int.Parse(parsedData["PrizeNo"].ToString()) : -1;
		ShortText = parsedData.ContainsKey("ShortText") ? (string)parsedData["ShortText"] : string.Empty;
		LongText = parsedData.ContainsKey("LongText") ? (string)parsedData["LongText"] : string.Empty;
		ImageURL = parsedData.ContainsKey("ImageUrl") ? (string)parsedData["ImageUrl"] : string.Empty;
	}
}
