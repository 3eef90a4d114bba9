using System;
using System.Linq;

/// <summary>
/// The select-challenge screen. Going forward picks the snapped challenge: its name, the league of
/// its current round and its ID for the start of the game.
/// </summary>
public class ICSelectChallenge : ICChallengeManager
{
	public static string CurrentChallengeName { get; private set; }
	public static League CurrentLeague { get; private set; }

	/// <summary>
	/// Challenges open to the player come first; the server's order is kept within each
	/// availability.
	/// </summary>
	protected override ChallengeData[] SortChallenges(ChallengeData[] data)
	{
		return data.OrderBy(c => c.mAvailability).ToArray();
	}

	protected override void RefreshToasts()
	{
	}

	public override void GoForward()
	{
		ChallengeData data = this.mChallenges[this.CurrentSnappedChallenge].Data;
		ChallengeRound round = data.mRounds[data.mCurrentActiveRoundIndex];
		CurrentChallengeName = data.mName;
		CurrentLeague = (League)Enum.Parse(typeof(League), round.mType, true);
		WebServiceParameters.CurrentlySelectedChallengeID = data.mChallengeID;
		ChallengeCache.MiniCache = new ChallengeCache.ChallengeMiniCache(this.CurrentSnappedChallenge, data.mChallengeID);
		base.GoForward();
	}
}
