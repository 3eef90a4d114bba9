/*
 * Checks account flows end to end: sign-up with its welcome reward, account changes, sign-out and
 * sign-in errors, title and player unlocks, wallet resends and offline bundle loading. The first
 * three tests run the game as a separate process through Game.Run and cut its output into one
 * block per show with Game.Shows. The last two build the host in this process against a GameServer
 * they own, so they can hook its answers, make a call fail once and read engine state directly.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests in the Engine collection never run in parallel with one another, which the in-process
	/// tests here need because they share one engine.
	/// </summary>
	[Collection("Engine")]
	public class AccountTests
	{
		/// <summary>
		/// Ends with a separator so each test can append its own commands, since Game.Run and Play
		/// both split a script on a semicolon followed by a space.
		/// </summary>
		const string SignUp = "wait 2; call AccountHandler.SignUp ann@example.com pw123 Ann Lee; wait 1; ";

		[Fact]
		public void SignUpGivesTheWelcomeRewardAndBuildsThePlayers()
		{
			string[] shows = Game.Shows(Game.Run(SignUp + "show"));
			Assert.Contains("SmallScrollPopup/Text: Welcome! Your account was created.", shows[0]);
			Assert.Contains("Toast/Message: You got 500 tokens to start with!", shows[0]);
			Assert.Contains("NotificationBar/Panel/Text: You received 500 tokens!", shows[0]);
			Assert.Contains("player Alex Striker, skin Light, card player0_card", shows[0]);
			Assert.Contains("signed in True, credits 500, name Ann Lee, points 0, title Newcomer", shows[0]);
		}

		[Fact]
		public void AccountChangesSignOutAndSignInErrors()
		{
			string output = Game.Run(SignUp + "tap TextScrollPopups/SmallScrollPopup/Close; wait 1; call AccountHandler.ChangeAccountInfo pw123 \"Annie L\"; wait 1; show; "
				+ "tap TextScrollPopups/SmallScrollPopup/Close; wait 1; call AccountHandler.SignOut; wait 2; call AccountHandler.SignIn \"\" pw123; wait 1; "
				+ "call AccountHandler.SignIn ann@example.com wrong; wait 1; show; tap TextScrollPopups/SmallScrollPopup/Close; wait 1; "
				+ "call AccountHandler.SignInFacebook; wait 1; show");
			string[] shows = Game.Shows(output);
			Assert.Contains("SmallScrollPopup/Text: Your account was changed.", shows[0]);
			Assert.Contains("name Annie L", shows[0]);
			Assert.Contains("SmallScrollPopup/Text: The password is not correct.", shows[1]);
			Assert.Contains("signed in False, credits 0", shows[1]);
			// The whole output must hold a single login request across sign-up and both SignIn
			// calls, so at most one of the two failing sign-ins may reach the server.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "server: login "));
			Assert.Contains("SmallScrollPopup/Text: Signing in failed.", shows[2]);
		}

		[Fact]
		public void TitleScorePricesAndPlayerUnlocks()
		{
			string output = Game.Run("wait 2; call AccountHandler.SignIn fan@example.com secret; wait 1; show; wait 5; tap Menu/_02MainMenu/ProfileButton; wait 6; "
				+ "call PlayerManager.UpdatePlayers 2b081e1bcb144d80b35f7687b7055170 500; call PlayerManager.UpdatePlayers 2b081e1bcb144d80b35f7687b7055170 500; show");
			Assert.Contains("Toast/Message: You are now Supporter!", output);
			Assert.Contains("Log: 65", output);
			// The two identical UpdatePlayers calls must play the unlock sound only once, so
			// unlocking a player who is already unlocked is expected to stay silent.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(output, "sound  PlayerUnlocked"));
			Assert.Contains("credits 120, name Fay Fan, points 500, title Supporter", output);
		}

		[Fact]
		public void AFailingWalletUpdateIsSentAgainAtMostThreeTimes()
		{
			using (var server = new Server.GameServer())
			{
				int calls = 0;
				// Every getcredits answer is counted and arms one more failure, so once the first
				// armed failure lands, no resend can succeed; only the client's own limit can then
				// stop the calls at the 4 asserted below.
				server.Answered += (name, result) => { if (name == "getcredits") { calls++; server.FailOnce("getcredits"); } };
				var host = Game.Host(server, TextWriter.Null);
				host.Play("wait 2; call AccountHandler.SignIn fan@example.com secret; wait 3");
				server.FailOnce("getcredits");
				host.Play("call Wallet.UpdateRequest; wait 3");
				Assert.Equal(4, calls);
			}
		}

		[Fact]
		public void OfflineBundlesWithNoUrlFinishLoadingAndAreNotSavedAsWebUrls()
		{
			using (var server = new Server.GameServer())
			{
				Game.Host(server, TextWriter.Null).Play("wait 2");
				// Reachability is static and shared by later tests, so the finally block restores
				// it even when an assertion fails.
				Application.internetReachability = NetworkReachability.NotReachable;
				try
				{
					AssetBundleManager.Initialize(new[] { new BundleData("", 0) });
					Assert.Equal(WebserviceStatus.UP, AssetBundleManager.Status);
					Assert.False(PlayerPrefs.HasKey("PlayerBundle0"));
					bool done = false;
					// Attached only after the first Initialize, so done proves that the second
					// call raises OnInitializationDone by itself.
					AssetBundleManager.OnInitializationDone += () => done = true;
					AssetBundleManager.Initialize(new[] { new BundleData("", 0) });
					Assert.True(done);
				}
				finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
			}
		}
	}
}
