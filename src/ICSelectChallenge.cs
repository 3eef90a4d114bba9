using System;
using System.Linq;

/// <summary>
/// The select-challenge screen. The snapped challenge is the one picked: its name, the league of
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

	/// <summary>
	/// The snapped card is the selected challenge, so the game started from this screen is the one
	/// the player sees.
	/// </summary>
	protected override void UpdateNavButtons(IUIListObject item)
	{
		base.UpdateNavButtons(item);
		PickSnappedChallenge();
	}

	protected override void UpdateNavButtons()
	{
		base.UpdateNavButtons();
		PickSnappedChallenge();
	}

	public override void GoForward()
	{
		PickSnappedChallenge();
		ChallengeCache.MiniCache = new ChallengeCache.ChallengeMiniCache(this.CurrentSnappedChallenge, WebServiceParameters.CurrentlySelectedChallengeID);
		base.GoForward();
	}

	private void PickSnappedChallenge()
	{
		ChallengeData data = this.mChallenges[this.CurrentSnappedChallenge].Data;
		ChallengeRound round = data.mRounds[data.mCurrentActiveRoundIndex];
		CurrentChallengeName = data.mName;
		CurrentLeague = (League)Enum.Parse(typeof(League), round.mType, true);
		WebServiceParameters.CurrentlySelectedChallengeID = data.mChallengeID;
	}
}
