/*
 * Caches one challenge's JSON data with the time it was fetched, converts it to and from a JSON
 * string, and decides whether to fetch it again. ShouldUpdate compares the challenge phase and
 * active round at the current time with those at mLastUpdated. It also forces a fetch for missing
 * data, a just-played challenge, or a round waiting for results.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class CachedChallenge
{
	public string mChallenge = string.Empty;
	public object mData;
	public DateTime mLastUpdated = DateTime.MinValue;
	
	
	
	
	/// <summary>
	/// Shared by all instances and used up by ShouldUpdate, which clears it the first time the
	/// matching challenge is checked, so the forced fetch happens once.
	/// </summary>
	public static string recentlyPlayedChallenge = string.Empty;
	
	/// <summary>
	/// If the text is not a JSON object, the returned instance keeps mData null, so ShouldUpdate
	/// will ask for a fetch.
	/// </summary>
	public static CachedChallenge Parse(string cached)
	{
		var data = new CachedChallenge();
		
		var dict = Json.Deserialize(cached) as Dictionary<string, object>;
		if(dict != null)
		{
			data.mChallenge = dict["mChallenge"].ToString();
			// ToString writes the date in the round-trip format, so it parses back as UTC under any
			// culture.
			data.mLastUpdated = DateTime.Parse(dict["mLastUpdated"].ToString(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			// ToString stores mData as a serialized string inside the outer object, so it is
			// deserialized a second time here.
			data.mData = Json.Deserialize(dict["mData"].ToString());
		}
		
		return data;
	}
	
	public override string ToString ()
	{
		var dict = new Dictionary<string, string>();
		dict["mChallenge"] = mChallenge;
		dict["mLastUpdated"] = mLastUpdated.ToString("o", CultureInfo.InvariantCulture);
		dict["mData"] = Json.Serialize(mData);
		
		return Json.Serialize(dict);
	}
	
	private const int maxSecondsBetweenUpdateWhenActive = 600; // 10 minutes
	private const int secondsAfterEndToStopUpdates = 172800; // Two days
	public bool ShouldUpdate()
	{
		DateTime now = DateTime.UtcNow;
		
		if(mData == null)
		{
			return true;
		}
		
		if(mChallenge == recentlyPlayedChallenge)
		{
			recentlyPlayedChallenge = string.Empty;
			return true;
		}
		
		
		var challenge = new ChallengeData(mData);
		int startState = now.CompareTo(challenge.mStartDate);
		int endState = now.CompareTo(challenge.mEndDate);
		

		// Unity's Mathf.Sign gives 1 for zero, so each sum is -2 before the start, 0 from the
		// start until the end, and 2 from the end on.
		int oldState = (int)(Mathf.Sign(startState) + Mathf.Sign(endState));
		int oldStartState = mLastUpdated.CompareTo(challenge.mStartDate);
		int oldEndState = mLastUpdated.CompareTo(challenge.mEndDate);
		int newState = (int)(Mathf.Sign(oldStartState) + Mathf.Sign(oldEndState));
		
		// fetch if state has changed
		if(newState != oldState)
		{
			return true;
		}


		// Each index ends as the last non-null round whose [start, end) holds the time, or the
		// final round once the time is past its end; otherwise it stays -1.
		int roundNow = -1;
		int roundSince = -1;
		for(int i = 0; i < challenge.mRounds.Length; ++i)
		{
			if(challenge.mRounds[i] == null)
			{
				continue;
			}
			
			if(
				(now.CompareTo(challenge.mRounds[i].mStartDate) >= 0
				&& now.CompareTo(challenge.mRounds[i].mEndDate) < 0)
				|| (i == (challenge.mRounds.Length - 1) 
				&& now.CompareTo(challenge.mRounds[i].mEndDate) > 0)
			)
			{
				roundNow = i;
				if(challenge.mRounds[i].Division != null
					&& challenge.mRounds[i].Division.mStatus == "WaitingForResults")
				{
					// Update if we're waiting for results for a round, as we may have played that round
					return true;
				}
			}
			
			if(
				(mLastUpdated.CompareTo(challenge.mRounds[i].mStartDate) >= 0
				&& mLastUpdated.CompareTo(challenge.mRounds[i].mEndDate) < 0)
				|| (i == (challenge.mRounds.Length - 1) 
				&& mLastUpdated.CompareTo(challenge.mRounds[i].mEndDate) > 0)
			)
			{
				roundSince = i;
				if(challenge.mRounds[i].Division != null
					&& challenge.mRounds[i].Division.mStatus == "WaitingForResults")
				{
					return true;
				}
			}
		}
		
		if(roundNow != roundSince)
		{
			return true;
		}


		TimeSpan endDelta = now.Subtract(challenge.mEndDate);
	
		// Stops fetching once both times are at or past the end and now is at least two days after
		// it.
		if((newState > 0) && (oldState > 0) && endDelta.TotalSeconds >= secondsAfterEndToStopUpdates )
		{
			return false;
		}
		
		// Fetch if we have updated too long ago
		if(now.Subtract(mLastUpdated).TotalSeconds >= maxSecondsBetweenUpdateWhenActive)
		{
			return true;
		}
		
		
		
		return false;
	}
}
