/*
 * Checks the challenge screens against the game server: the challenge list with rounds, scores,
 * prizes and rules, the locker room's boosts and a retry paid with credits, boost prices under a
 * German locale, re-entering after a language change, and a failed score submission. Every script
 * starts from SignedIn, which signs in the fan account, closes the welcome popup and waits for the
 * menu. The first three tests run the game as a separate process. The last two build the host in
 * this process so they can count UI objects, drive ScoreHandler and the spinner directly, and make
 * one server call fail.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class ChallengeTests
	{
		const string SignedIn = "wait 2; call AccountHandler.SignIn fan@example.com secret; wait 2; tap TextScrollPopups/SmallScrollPopup/Close; wait 4; ";
		/// <summary>
		/// Each card under this prefix is named after its challenge, so paths such as Winter
		/// Cup/Round3 address a control inside one challenge's card.
		/// </summary>
		const string Cards = "Menu/_05SelectChallenge/HighScores/Cards/";

		[Fact]
		public void TheListShowsRoundsScoresAndPrizesAndIsCachedForFiveMinutes()
		{
			string output = Game.Run(SignedIn + "tap Menu/_02MainMenu/ChallengesButton; wait 1; show; tap " + Cards + "Winter Cup/Round3; wait 0.5; show; "
				+ "tap Menu/_05SelectChallenge/ScrollRight; tap " + Cards + "Legends Trophy/RulesButton; wait 1; show; tap TextScrollPopups/ScrollPopup/Close; "
				+ "tap Menu/_05SelectChallenge/BackButton; wait 1; tap Menu/_02MainMenu/ChallengesButton; wait 1; call WonChallengesManager.ShowWonChallenges; wait 1; show");
			string[] shows = Game.Shows(output);
			Assert.Contains(Cards + "Winter Cup/RoundName: Quarter final", shows[0]);
			Assert.Contains(Cards + "Winter Cup/CurrentRound/QualifyingScore: 38200", shows[0]);
			Assert.Contains(Cards + "Winter Cup/PrizeImage: http://127.0.0.1:", shows[0]);
			Assert.Contains(Cards + "Legends Trophy/LockedChallenge/Text", shows[0]);
			Assert.Contains(Cards + "Winter Cup/FinishedRound/UserScore: 52300", shows[1]);
			Assert.Contains("ScrollPopup/Scroll/TextBlock(Clone)/Text: Only players who own Carlos Curl can enter.", shows[2]);
			// The list is opened twice in this script, yet the server must see listchallengeids
			// only once, because the second opening falls inside the five-minute cache.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "server: listchallengeids"));
			Assert.Contains("WonChallenges/Name/Row0: Autumn Cup", shows[3]);
			// The expected text keeps two spaces after the colon and a space inside the number, so
			// any change to how won scores are formatted breaks this check.
			Assert.Contains("WonChallenges/Score/Row0:  48 211", shows[3]);
		}

		[Fact]
		public void TheLockerRoomBuysBoostsAndALostShotIsRetriedWithCredits()
		{
			string output = Game.Run(SignedIn + "tap Menu/_02MainMenu/ChallengesButton; wait 1; tap Menu/_05SelectChallenge/PlayButton; wait 1; "
				+ "tap Menu/_06LockerRoom/AddClearButton; wait 0.5; show; tap Menu/_06LockerRoom/BuyButton; wait 0.5; show; tap Menu/_06LockerRoom/AddClearButton; "
				+ "tap Menu/_06LockerRoom/PowerBoost/Toggle; wait 0.5; tap Menu/_06LockerRoom/BuyButton; wait 0.5; tap ChoicePopups/SmallChoicePopup/ButtonB; wait 3; "
				+ "tap HowToPlay/HideForeverButton; wait 3; key Space; wait 12; show; tap Menu/_10Retry/RetryButton; wait 1; show; "
				+ "wait 2; key Space; wait 12; tap Menu/_10Retry/GiveUpButton; wait 3; show", ("GAME_SEED", "5"));
			string[] shows = Game.Shows(output);
			// shows[0] follows the first AddClearButton tap. shows[1] follows the refused Buy,
			// shows[2] the first shot, shows[3] the paid retry, and shows[4] the give-up.
			Assert.Contains("Menu/_06LockerRoom/MatchForm/Bar: 1.00", shows[0]);
			Assert.Contains("BuyButton/Cost: 531", shows[0]);
			Assert.Contains("BuyButton/NotAffordable", shows[0]);
			// The clear boost costs more than the account holds, so Buy must open no confirmation.
			// The purchase confirmed with ButtonB is the later one, after toggling the power boost
			// instead.
			Assert.DoesNotContain("SmallChoicePopup", shows[1]);
			Assert.Contains("server: buyitems -> Success", output);
			Assert.Contains("Menu/_10Retry/RetryButton/Cost: 40", shows[2]);
			Assert.Contains("credits 61,", shows[3]);
			// After paying for the retry, the ball must be back at z 0 and waiting to be shot.
			Assert.Contains(" z 0.0 speed", shows[3]);
			Assert.Contains("Menu/_09ScoreSummary/SubTitle: Winter Cup", shows[4]);
			Assert.Contains("Menu/_09ScoreSummary/ChallengesButton", shows[4]);
		}

		[Fact]
		public void BoostValuesAreReadTheSameUnderACommaDecimalLocale()
		{
			string output = Game.Run(SignedIn + "tap Menu/_02MainMenu/ChallengesButton; wait 1; tap Menu/_05SelectChallenge/PlayButton; wait 1; "
				+ "tap Menu/_06LockerRoom/AddClearButton; wait 0.5; show", ("LANG", "de_DE.UTF-8"), ("LC_ALL", "de_DE.UTF-8"));
			// This is the same cost as under the default locale in the test above, so boost values
			// must not be read with de_DE's comma decimal separator.
			Assert.Contains("BuyButton/Cost: 531", output);
		}

		[Fact]
		public void ReenteringAfterALanguageChangeKeepsOneSetOfCardsAndAStartedGameLowersTheSpinnerOnce()
		{
			using (var server = new Server.GameServer())
			{
				var host = Game.Host(server, TextWriter.Null);
				host.Play(SignedIn + "tap Menu/_02MainMenu/ChallengesButton; wait 1; tap Menu/_05SelectChallenge/BackButton; wait 1; "
					+ "call NeoLanguageManager.SetLanguage French; tap Menu/_02MainMenu/ChallengesButton; wait 1");
				// The count must stay at 2 after leaving, switching language and re-entering, so
				// earlier cards are expected to be replaced, not added to.
				Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UIListItemContainer>().Length);
				host.Play("tap Menu/_05SelectChallenge/PlayButton; wait 1; tap Menu/_06LockerRoom/BackButton; wait 1");
				SpinningFootballManager.IncreaseSpinningFootball();
				host.Play("wait 0.5");
				// The test raises the static spinner count itself and, after half a second of
				// frames, expects it to be exactly 1.
				Assert.Equal(1, SpinningFootballManager.FootballCount);
				// Clears the static counter so it cannot leak into later tests in the collection.
				SpinningFootballManager.DisableSpinningFootball();
			}
		}

		[Fact]
		public void AFailedScoreSubmissionIsOfferedAgain()
		{
			using (var server = new Server.GameServer())
			{
				var output = new StringWriter();
				var submissions = new System.Collections.Generic.List<string>();
				// Records each submitscore result in order, so the last assertion sees the failed
				// first attempt followed by the accepted resend.
				server.Answered += (name, result) => { if (name == "submitscore") { submissions.Add(result); } };
				var host = Game.Host(server, output);
				host.Play(SignedIn + "tap Menu/_02MainMenu/ChallengesButton; wait 1; tap Menu/_05SelectChallenge/PlayButton; wait 1; "
					+ "tap Menu/_06LockerRoom/PlayButton; wait 3; tap HowToPlay/DoneButton; wait 3");
				// Scores one goal directly through ScoreHandler instead of simulating input, so
				// the session has a score to submit.
				ScoreHandler.BeginShot(0.9f);
				ScoreHandler.RegisterCurrentTarget(UnityEngine.Object.FindObjectOfType<StageTarget>());
				ScoreHandler.RegisterSpin(1.0, false);
				ScoreHandler.RegisterPrecision(1.0);
				ScoreHandler.EndShot(true, 3);
				// Armed just before SessionDone, so only the session's first submission fails.
				server.FailOnce("submitscore");
				GameplayHooks.SessionDone(false);
				// ButtonB on the failure popup is expected to resend the score and close the
				// popup.
				host.Play("wait 1; show; tap ChoicePopups/SmallChoicePopup/ButtonB; wait 1; show");
				string[] shows = Game.Shows(output.ToString());
				Assert.Contains("SmallChoicePopup/Text: Your score could not be sent. Try again?", shows[0]);
				Assert.DoesNotContain("SmallChoicePopup", shows[1]);
				Assert.Equal(new[] { "ServerError", "Success" }, submissions);
			}
		}
	}
}
