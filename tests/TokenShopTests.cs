/*
 * Checks the token shop, reached from the main menu after signing in the fan account. The pack
 * list and a refused purchase run as a separate process. A paid purchase runs in this process so
 * the test can make the next purchase pay and then read Wallet.Credits.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class TokenShopTests
	{
		const string Shop = "wait 2; call AccountHandler.SignIn fan@example.com secret; wait 2; tap TextScrollPopups/SmallScrollPopup/Close; wait 4; "
			+ "tap Menu/_02MainMenu/GetTokensButton; wait 1; ";
		const string Rows = "PopupManager/GetTokens/GetTokensPopup/Selection/Scroll/PackRow(Clone)/";

		[Fact]
		public void PacksAreListedByAmountAndTheBillingStandInRefusesThePurchase()
		{
			string[] shows = Game.Shows(Game.Run(Shop + "show; tap " + Rows + "SelectButton#3; wait 0.5; tap PopupManager/GetTokens/GetTokensPopup/ConfirmButton; wait 0.5; show"));
			// Keeps the text after the last space of each Amount line, so the expected array is
			// the order in which the rows were shown.
			string[] amounts = shows[0].Split('\n').Where(l => l.Contains("/Amount")).Select(l => l.Substring(l.LastIndexOf(' ') + 1)).ToArray();
			Assert.Equal(new[] { "100", "300", "550", "1200" }, amounts);
			Assert.Contains(Rows + "SpecialOffer: [Special offer]", shows[0]);
			Assert.Contains(Rows + "BestValue: [Best value]", shows[0]);
			Assert.Contains("Message/Text: The store answered: Purchase refused", shows[1]);
			Assert.Contains("credits 120,", shows[1]);
		}

		[Fact]
		public void APaidPurchaseAddsTheCredits()
		{
			using (var server = new Server.GameServer())
			{
				var output = new StringWriter();
				var host = Game.Host(server, output);
				host.Play(Shop + "tap " + Rows + "SelectButton#3");
				GoogleIAB.PayNextPurchaseForTest();
				host.Play("tap PopupManager/GetTokens/GetTokensPopup/ConfirmButton; wait 1; tap PopupManager/GetTokens/GetTokensPopup/HistoryButton; wait 1; show");
				// Worked: the refused purchase above leaves the account at 120 credits, so 670
				// means the chosen pack added 550.
				Assert.Equal(670, Wallet.Credits);
				Assert.Contains("Token purchase", output.ToString());
			}
		}
	}
}
