/*
 * Runs practice matches as separate processes. One plays five shots through the score summary and
 * back to the main menu. The other holds Space from the start, which must not launch the ball, and
 * checks that the hide-forever choice for the how-to-play screen is kept across runs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	public class PracticeTests
	{
		const string Start = "wait 2; tap Menu/_02MainMenu/PracticeButton; wait 1; ";

		[Fact]
		public void FiveShotsEndTheSessionAndLeadBackToTheMainMenu()
		{
			// Each pass adds two shows, one just after the kick and one after the shot ends.
			// Summary i therefore sits at shows[2 + 2*i], after the how-to-play show at shows[0].
			string shot = "wait 0.6; key Space; wait 0.5; show; wait 12; show; tap Menu/_09ScoreSummary/NextShotButton; wait 0.2; ";
			string output = Game.Run(Start + "show; tap HowToPlay/DoneButton; " + string.Concat(Enumerable.Repeat(shot, 5))
				+ "tap Menu/_09ScoreSummary/MainMenuButton; wait 2; show", ("GAME_SEED", "3"));
			string[] shows = Game.Shows(output);
			Assert.Contains("HowToPlay/Title: How to play", shows[0]);
			Assert.Contains("ball   x", shows[1]);
			Assert.DoesNotContain(" z 0.0 speed", shows[1]);
			Assert.Contains("defender x ", shows[1]);
			for (int i = 0; i < 5; i++) { Assert.Contains("_09ScoreSummary/Total/Score: ", shows[2 + 2 * i]); }
			Assert.Contains("_09ScoreSummary/MainMenuButton", shows[10]);
			Assert.Contains("no control at Menu/_09ScoreSummary/NextShotButton", output);
			Assert.Contains("Menu/_02MainMenu/Title: Main menu", shows[11]);
		}

		[Fact]
		public void AHeldSpaceDoesNotLaunchAndHideForeverIsKept()
		{
			var data = ("GAME_DATA_DIR", Game.TempDir());
			string[] shows = Game.Shows(Game.Run(Start + "tap HowToPlay/HideForeverButton; hold Space; wait 2; show; release Space; wait 0.3; key Space; wait 0.5; show", data));
			Assert.Contains(" z 0.0 speed 0.00", shows[0]);
			Assert.DoesNotContain(" z 0.0 speed", shows[1]);
			// A second run on the same data directory must skip the how-to-play screen.
			Assert.DoesNotContain("HowToPlay", Game.Run(Start + "show", data));
		}
	}
}
