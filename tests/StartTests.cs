/*
 * Runs the game as a separate process to check startup. It expects the main menu when the server
 * answers, a no-connection popup and then an offline main menu when the server is unreachable, and
 * the wrong-version popup when GAME_SERVER_EXPECT asks for another version.
 */
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartsOnlineAtTheMainMenu()
		{
			string shown = Game.Run("wait 2; show");
			Assert.Contains("text   Menu/_02MainMenu/Title: Main menu", shown);
			Assert.Contains("online True", shown);
		}

		[Fact]
		public void WithNoServerOffersToGoOffline()
		{
			string[] shows = Game.Shows(Game.Run("wait 2; show; tap ChoicePopups/ChoicePopup/ButtonA; wait 1; show", ("GAME_SERVER_URL", "http://127.0.0.1:9/")));
			Assert.Contains("ChoicePopups/ChoicePopup/Title: No connection", shows[0]);
			Assert.Contains("Menu/_02MainMenu/Title: Main menu", shows[1]);
			// After ButtonA is tapped, the no-connection popup must be gone.
			Assert.DoesNotContain("popup  ChoicePopups/ChoicePopup", shows[1]);
			Assert.Contains("online False", shows[1]);
		}

		[Fact]
		public void AnotherExpectedVersionShowsTheWrongVersionPopup()
		{
			string shown = Game.Run("wait 2; show", ("GAME_SERVER_EXPECT", "2"));
			Assert.Contains("popup  Menu/_01Splash/WrongVersionPopup", shown);
			Assert.DoesNotContain("_02MainMenu", shown);
		}
	}
}
