/*
 * Runs the game as a separate process to check menu behaviour: online checks and Escape handling,
 * opening the website and quitting, long popup text, notifications and toasts, the language choice
 * with texts fetched from the server, and settings kept between runs. Offline accepts the
 * go-offline choice at startup. NoServer points the game at a server address the tests expect to
 * be unreachable.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Not in the Engine collection, because these tests only start separate processes, each with
	/// its own temporary data directory.
	/// </summary>
	public class MenuTests
	{
		const string Offline = "wait 2; tap ChoicePopups/ChoicePopup/ButtonA; wait 1; ";
		static readonly (string, string) NoServer = ("GAME_SERVER_URL", "http://127.0.0.1:9/");

		[Fact]
		public void NavigationChecksOnlineAndBlocksBackWhileAPopupIsOpen()
		{
			string[] shows = Game.Shows(Game.Run(Offline + "tap Menu/_02MainMenu/ChallengesButton; show; key Escape; show; "
				+ "tap Menu/_02MainMenu/SettingsButton; tap Menu/_04Settings/AboutButton; wait 1; key Escape; wait 1; show", NoServer));
			Assert.Contains("Menu/_03Offline/Title: You are offline", shows[0]);
			Assert.Contains("Menu/_02MainMenu/Title", shows[1]);
			Assert.Contains("Menu/_04Settings/Title", shows[2]);
			// Escape with the About popup open closes only the popup, so the menu must stay on
			// Settings.
			Assert.DoesNotContain("AboutPopup", shows[2]);
		}

		[Fact]
		public void WebsiteOpensAndADoubleEscapeQuits()
		{
			string output = Game.Run("wait 2; tap Menu/_02MainMenu/SettingsButton; tap Menu/_04Settings/WebsiteButton; "
				+ "tap Menu/_04Settings/BackButton; key Escape; key Escape; show");
			Assert.Contains("OpenURL https://club.example/", output);
			Assert.Contains("Application.Quit", output);
			// The second Escape quits before the final show, so no "online" line is printed and
			// Shows finds no block.
			Assert.Empty(Game.Shows(output));
		}

		[Fact]
		public void PopupsCutLongTextIntoBlocksAndAClosedChoiceRunsNothing()
		{
			string output = Game.Run(Offline + "tap ChoicePopups/ChoicePopup/ButtonA; tap Menu/_02MainMenu/SettingsButton; tap Menu/_04Settings/TermsButton; wait 1; show; "
				+ "call PopupManager.SendNotification \"Five tokens\" 2; call ToastManager.QueueToast \"New title\" \"You are a Fan\"; wait 0.5; show", NoServer);
			// The first tap closed the choice popup, so the second tap finds no control, and the
			// choice's action must not run again.
			Assert.Contains("no control at ChoicePopups/ChoicePopup/ButtonA", output);
			string[] shows = Game.Shows(output);
			// The terms text is expected to be cut into exactly two TextBlock clones.
			Assert.Equal(2, shows[0].Split('\n').Count(l => l.Contains("ScrollPopup/Scroll/TextBlock(Clone)/Text")));
			Assert.Contains("NotificationBar/Panel/Text: Five tokens", shows[1]);
			Assert.Contains("ToastManager/Toast/Message: You are a Fan", shows[1]);
		}

		[Fact]
		public void ChosenLanguageSwitchesTextsAndTheTextAsset()
		{
			string[] shows = Game.Shows(Game.Run("wait 2; tap Menu/_02MainMenu/SettingsButton; tap Menu/_04Settings/LanguageButton; wait 1; show; "
				+ "tap Language/LanguageChoicePopup/Buttons/fr; wait 1; tap Menu/_04Settings/TermsButton; wait 1; show; "
				+ "call SyncedWebLanguageRequester.Get Settings; call SyncedWebLanguageRequester.DefaultGet Play; call NeoLanguageManager.get_Keys; "
				+ "call NeoLanguageManager.CheckUpdate 2; tap TextScrollPopups/ScrollPopup/Close; key Escape; wait 1; show"));
			Assert.Equal(2, shows[0].Split('\n').Count(l => l.StartsWith("button Language/LanguageChoicePopup/Buttons/")));
			Assert.Contains("Menu/_04Settings/Title: Réglages", shows[1]);
			Assert.Contains("Text: Conditions d'utilisation", shows[1]);
			Assert.Contains("Menu/_02MainMenu/Title: Menu principal (du serveur)", shows[2]);
			// Each call prints its return value after "= ". The Keys array prints as its type name
			// because .NET arrays do not override ToString.
			Assert.Contains("= Réglages\n= Play\n= System.String[]", shows[2]);
		}

		[Fact]
		public void MuteAndQualityAreKeptAcrossRuns()
		{
			// Both runs share one data directory, so the second process reads what the first
			// saved.
			var data = ("GAME_DATA_DIR", Game.TempDir());
			Game.Run("wait 2; tap Menu/_02MainMenu/SettingsButton; tap Menu/_04Settings/SoundButton; call GameplayQuality.set_EffectQuality Low; wait 1", data);
			string output = Game.Run("wait 2; tap Menu/_02MainMenu/SettingsButton; wait 1; call SoundManager.get_Mute; call GameplayQuality.get_EffectQuality; "
				+ "call EliasMusicManager.PlayMusic Music/MenuTheme; wait 1", data);
			Assert.Contains("= True", output);
			Assert.Contains("= Low", output);
			// With the mute saved in the first run, the second must log no click sound, yet
			// PlayMusic must still log MenuTheme exactly once.
			Assert.DoesNotContain("sound  ButtonClick", output);
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "sound  MenuTheme"));
		}
	}
}
