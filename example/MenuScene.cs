// Scene 0, the menu, as the scene file holds it: the persistent managers, the popups, and the
// menu screens with their buttons.
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	static class MenuScene
	{
		public static void Create(Settings settings)
		{
			Add<QuaroLiaControl>(Go("QuaroLiaControl"), q =>
			{
				q.CurrentAppStatus = AppStatus.STAGING;
				q.mTeamData = new[] { Team(settings) };
			});
			Add<WebRequester>(Go("WebRequester"));

			PopupManager popups = Add<PopupManager>(Go("PopupManager"));
			popups.PopupViewPosition = Go("PopupViewPosition", popups.transform).transform;
			popups.PopupBackground = Go("PopupBackground", popups.transform, false);
			GameObject bar = Go("NotificationBar", popups.transform, false);
			popups.NotifiBar = Add<NotificationBar>(bar, n =>
			{
				n.mPanel = Add<UIPanel>(bar);
				n.mText = Sprite("Text", bar.transform);
			});

			ChoicePopups(Go("ChoicePopups").transform);
			TextScrollPopups(Go("TextScrollPopups").transform);

			GameObject spinning = Go("SpinningFootballManager");
			Add<SpinningFootballManager>(spinning, s =>
			{
				s.mSpinningFootball = Popup<Popup>("SpinningFootball", spinning.transform);
				s.mHintText = Text("Hint", s.mSpinningFootball.transform);
			});

			GameObject menu = Go("Menu");
			MenuManager manager = Add<MenuManager>(menu, m => m.mDefaultScreen = "_01Splash");
			manager.mScreens = new[]
			{
				Screen("_01Splash", Splash(menu.transform)),
				Screen("_02MainMenu", MainMenu(menu.transform)),
			};
		}

		static TeamData Team(Settings settings)
		{
			var team = new TeamData
			{
				Team = global::Team.NONE,
				TeamName = "Striker Club",
				TeamDomain = "club.example",
				ProductName = "Striker",
				PackageName = "com.example.striker",
				ITunesAppID = "0",
				URLStaging = settings.ServerUrl,
				APIKeyStaging = "staging-api-key",
				BackendVersion = settings.Version,
				AssetBundleURLFormatAndroid = settings.ServerUrl + "bundles/player<X>.bundle",
				AndroidLicenseKey = "license-key",
				RemoveFromIAPTitle = "(Striker)",
				GoogleConsoleProductId = "striker",
			};
			team.Languages.English = true;
			team.Languages.French = true;
			return team;
		}

		static MenuScreen Screen(string id, GameObject screen) { return new MenuScreen { screenID = id, screenObject = screen }; }

		static GameObject Splash(Transform parent)
		{
			GameObject screen = Go("_01Splash", parent);
			Tag("Title", screen.transform, "SPLASH_LOADING");
			Add<SplashManager>(screen, s =>
			{
				s.mMainMenuID = "_02MainMenu";
				s.mWrongVersionPopup = Popup<Popup>("WrongVersionPopup", screen.transform, p =>
				{
					Tag("Title", p.transform, "POPUP_WRONG_VERSION_TITLE");
					Tag("Text", p.transform, "POPUP_WRONG_VERSION_DESC");
				});
				s.mNoInternetRequest = Request("POPUP_NO_INTERNET_CONNECTION_TITLE", "POPUP_NO_INTERNET_CONNECTION_DESC");
				s.mNoServerRequest = Request("POPUP_NO_SERVER_CONNECTION_TITLE", "POPUP_NO_SERVER_CONNECTION_DESC");
			});
			return screen;
		}

		static ChoicePopups.ChoicePopupRequest Request(string title, string text)
		{
			return new ChoicePopups.ChoicePopupRequest
			{
				Title = title, Text = text, A_ButtonText = "BUTTON_GO_OFFLINE", B_ButtonText = "BUTTON_RETRY", UseTags = true, Error = true
			};
		}

		static GameObject MainMenu(Transform parent)
		{
			GameObject screen = Go("_02MainMenu", parent, false);
			Tag("Title", screen.transform, "MAIN_MENU_TITLE");
			return screen;
		}

		static void ChoicePopups(Transform root)
		{
			Add<ChoicePopups>(root.gameObject, c =>
			{
				c.mPopup = Popup<Popup>("ChoicePopup", root);
				c.mTitle = Text("Title", c.mPopup.transform);
				c.mText = Text("Text", c.mPopup.transform);
				c.mError = Go("Error", c.mPopup.transform);
				c.mA_ButtonText = ChoiceButton("ButtonA", c.mPopup.transform, true);
				c.mB_ButtonText = ChoiceButton("ButtonB", c.mPopup.transform, false);
				c.mSmallPopup = Popup<Popup>("SmallChoicePopup", root);
				c.mSmallTitle = Text("Title", c.mSmallPopup.transform);
				c.mSmallText = Text("Text", c.mSmallPopup.transform);
				c.mSmallError = Go("Error", c.mSmallPopup.transform);
				c.mA_SmallButtonText = ChoiceButton("ButtonA", c.mSmallPopup.transform, true);
				c.mB_SmallButtonText = ChoiceButton("ButtonB", c.mSmallPopup.transform, false);
				c.mSymbols = new GameObject[0];
				c.mTexts = new GameObject[0];
			});
		}

		static Text ChoiceButton(string name, Transform parent, bool chooseA)
		{
			ButtonABChoice button = Button<ButtonABChoice>(name, parent, null, b => b.ChooseA = chooseA);
			return Text("Label", button.transform);
		}

		static void TextScrollPopups(Transform root)
		{
			Add<TextScrollPopups>(root.gameObject, t =>
			{
				t.mPopup = Popup<Popup>("ScrollPopup", root);
				t.mTitle = Text("Title", t.mPopup.transform);
				t.mText = Text("Text", t.mPopup.transform);
				t.mError = Go("Error", t.mPopup.transform);
				t.mScroll = Add<UIScrollList>(Go("Scroll", t.mPopup.transform));
				Invoker("Close", t.mPopup.transform, "BUTTON_OK", t.mPopup, "Deactivate");
				t.mScrollTextTemplate = Engine.Prefab(() =>
				{
					GameObject block = Go("TextBlock");
					Add<UIListItemContainer>(block);
					Text("Text", block.transform);
					return block;
				});
				t.mScrollImageContainer = Go("ImageContainer", t.mPopup.transform);
				Add<UIListItemContainer>(t.mScrollImageContainer);
				t.mScrollImage = Quad("Image", t.mScrollImageContainer.transform);

				t.mSmallPopup = Popup<Popup>("SmallScrollPopup", root);
				t.mSmallTitle = Text("Title", t.mSmallPopup.transform);
				t.mSmallText = Text("Text", t.mSmallPopup.transform);
				t.mSmallError = Go("Error", t.mSmallPopup.transform);
				Invoker("Close", t.mSmallPopup.transform, "BUTTON_OK", t.mSmallPopup, "Deactivate");
			});
		}
	}
}
