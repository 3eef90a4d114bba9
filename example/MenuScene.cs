// Scene 0, the menu, as the scene file holds it: the persistent managers, the popups, and the
// menu screens with their buttons.
using System.Linq;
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
			GameObject bar = Go("NotificationBar", popups.transform);
			popups.NotifiBar = Add<NotificationBar>(bar, n =>
			{
				n.mPanel = Add<UIPanel>(Go("Panel", bar.transform, false));
				n.mText = Sprite("Text", n.mPanel.transform);
			});

			ChoicePopups(Go("ChoicePopups").transform);
			TextScrollPopups(Go("TextScrollPopups").transform);
			Sound.Create();

			GameObject toasts = Go("ToastManager");
			Add<ToastManager>(toasts, t =>
			{
				t.mToast = Popup<Popup>("Toast", toasts.transform);
				// A toast slides in, stays three seconds and leaves by itself.
				t.mToast.mActivateAnimation.length = 3f;
				t.mToast.mActivateAnimation.AddEvent(Event(3f, "Deactivate"));
				t.mTitle = Text("Title", t.mToast.transform);
				t.mMessage = Text("Message", t.mToast.transform);
				Add<BackDismissPopup>(t.mToast.gameObject);
			});
			LanguagePopup(Go("Language").transform);
			// Under the kept PopupManager, so the shop and its products last into the match.
			TokenShop(Go("GetTokens", popups.transform));
			Add<SyncedWebLanguageRequester>(Go("SyncedWebLanguageRequester"), r => r.langUrl = settings.ServerUrl + "translations");

			Spinner();
			GameObject templates = Go("ChallengeDataHandler");
			Add<ChallengeDataHandler>(templates, c => c.mTemplates = new[] { "Qualifying", "QuarterFinal", "SemiFinal", "Final" }
				.Select((league, i) => MatchScene.Template(templates.transform, league, i)).ToArray());

			GameObject menu = Go("Menu");
			MenuManager manager = Add<MenuManager>(menu, m => m.mDefaultScreen = "_01Splash");
			Player[] players = Players(menu.transform);
			manager.mScreens = new[]
			{
				Screen("_01Splash", Splash(menu.transform)),
				Screen("_02MainMenu", MainMenu(menu.transform)),
				Screen("_03Offline", Offline(menu.transform)),
				Screen("_04Settings", Settings(menu.transform)),
				Screen("_05SelectChallenge", ChallengeScreens.SelectChallenge(menu.transform)),
				Screen("_06LockerRoom", ChallengeScreens.LockerRoom(menu.transform)),
				Screen("_07SignIn", SignIn(menu.transform)),
				Screen("_08Profile", Profile(menu.transform, players)),
			};
		}

		public static void Spinner()
		{
			GameObject spinning = Go("SpinningFootballManager");
			Add<SpinningFootballManager>(spinning, s =>
			{
				s.mSpinningFootball = Popup<Popup>("SpinningFootball", spinning.transform);
				s.mHintText = Text("Hint", s.mSpinningFootball.transform);
			});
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
			Add<StartMusic>(screen, m => { m.MusicTrack = new[] { "Music/MenuTheme" }; m.Volume = 0.8f; m.FadeSpeed = 1f; m.FadeOutSpeed = 1f; m.PlayOnAwake = true; });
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
			Transform t = screen.transform;
			Tag("Title", t, "MAIN_MENU_TITLE");
			Add<ShowWalletAmount>(Sprite("Credits", t).gameObject);
			Add<QuitApplicationInput>(screen);
			Add<StartTeamMusic>(screen, m => m.DefaultMusicTrack = new StartTeamMusic.TeamMusic { MusicTrack = "Music/MenuTheme", Volume = 0.8f, FadeSpeed = 1f, FadeOutSpeed = 1f });
			Button<ButtonStartPractise>("PracticeButton", t, "BUTTON_PLAY_PRACTICE");
			Add<PlayGlow>(Quad("PlayGlow", t.Find("PracticeButton")).gameObject, g =>
			{
				g.mStartColor = Color.white;
				g.mEndColor = Color.yellow;
				g.mTime = 1f;
				g.mGlowCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
			});
			SwitchScreen("ChallengesButton", t, "BUTTON_CHALLENGES", "_05SelectChallenge", b => { b.mCheckOnline = true; b.mOfflineScreenID = "_03Offline"; });
			SwitchScreen("SettingsButton", t, "BUTTON_SETTINGS", "_04Settings");
			Add<SignUpButtonManager>(screen, m =>
			{
				m.SignUpButton = SwitchScreen("SignUpButton", t, "BUTTON_SIGN_UP", "_07SignIn").gameObject;
				m.ProfileButton = SwitchScreen("ProfileButton", t, "BUTTON_PROFILE", "_08Profile").gameObject;
				m.GoOnlineButton = SwitchScreen("GoOnlineButton", t, "BUTTON_GO_ONLINE", "_01Splash").gameObject;
				m.GameCenterButton = Go("GameCenterButton", t, false);
			});
			Button<ButtonShowGetTokens>("GetTokensButton", t, "BUTTON_GET_TOKENS", b =>
			{
				b.mNotification = Add<AnimatedObject>(Go("SpecialOfferNotice", b.transform));
				Tag("Text", b.mNotification.transform, "STAMP_SPECIAL_OFFER");
				Add<Animation>(b.mNotification.gameObject, a => { a.playAutomatically = false; a.clip = Clip("anim_specialOffer", 1f); a.clip.wrapMode = WrapMode.Loop; a.AddClip(a.clip, a.clip.name); });
			});
			GameObject arenas = Go("Arenas", t);
			GameObject arenaButton = Go("ArenaButton", t);
			Sprite("Label", arenaButton.transform);
			ButtonSwitchArena switcher = Add<ButtonSwitchArena>(arenaButton, a => a.mArenas = new[] { Go("Day Stadium", arenas.transform), Go("Night Stadium", arenas.transform) });
			Add<UIButton>(arenaButton, b => { b.scriptWithMethodToInvoke = switcher; b.methodToInvoke = "SwitchArena"; });
			return screen;
		}

		/// <summary>A ButtonSwitchScreen with its click sound, as every menu button has.</summary>
		public static ButtonSwitchScreen SwitchScreen(string name, Transform parent, string labelTag, string screenID, System.Action<ButtonSwitchScreen> init = null)
		{
			return Button<ButtonSwitchScreen>(name, parent, labelTag, b => { b.mScreenID = screenID; init?.Invoke(b); });
		}

		static GameObject Offline(Transform parent)
		{
			GameObject screen = Go("_03Offline", parent, false);
			Tag("Title", screen.transform, "OFFLINE_TITLE");
			Tag("Text", screen.transform, "OFFLINE_DESC");
			SwitchScreen("GoOnlineButton", screen.transform, "BUTTON_GO_ONLINE", "_01Splash");
			SwitchScreen("BackButton", screen.transform, "BUTTON_BACK", "_02MainMenu");
			Add<BackToMenu>(screen, b => b.mMenuScreenID = "_02MainMenu");
			return screen;
		}

		static GameObject Settings(Transform parent)
		{
			GameObject screen = Go("_04Settings", parent, false);
			Transform t = screen.transform;
			Tag("Title", t, "SETTINGS_TITLE");
			Add<TeamText>(Text("Team", t).gameObject, x => { x.AddTextBefore = "Team: "; x.AddTextAfter = ""; });
			SpriteText rate = Sprite("RateText", t);
			rate.maxWidth = 12f;
			Add<FitSpriteTextFontSize>(rate.gameObject);
			Add<PlatformSpecificTextTag>(rate.gameObject, x => { x.mTag = "SETTINGS_RATE_US"; x.mTagIos = "SETTINGS_RATE_US_IOS"; });
			Add<RotateArena>(Go("ArenaModel", t), r => r.mRotationSpeed = 10f);
			Add<BackToMenu>(screen, b => b.mMenuScreenID = "_02MainMenu");
			SwitchScreen("BackButton", t, "BUTTON_BACK", "_02MainMenu");
			Button<ButtonToggleSound>("SoundButton", t, "BUTTON_SOUND", b =>
			{
				b.XXX = Go("Muted", b.transform);
				b.mON = Sound.Effect(b.gameObject, Sound.Click);
			});
			Button<ButtonToggleResolutionQuality>("QualityButton", t, "BUTTON_QUALITY");
			Button<OpenWebPage>("WebsiteButton", t, "BUTTON_WEBSITE", b => { b.mURL = "https://club.example/"; b.mURLChinese = "https://club.example/zh/"; });
			Button<ButtonViewPopup>("LanguageButton", t, "BUTTON_LANGUAGE", b => { b.mPopup = LanguageChoice; b.mPolite = true; });
			Popup aboutPopup = Popup<Popup>("AboutPopup", t, p =>
			{
				Tag("Title", p.transform, "ABOUT_TITLE");
				Tag("Text", p.transform, "ABOUT_DESC");
				Add<LanguageGameObjectActivator>(Tag("FrenchNote", p.transform, "ABOUT_DESC").gameObject, a => a.mLanguage = "fr");
				Add<BackDismissPopup>(p.gameObject, d => d.mPopup = p);
				Add<BlockBackToMenu>(p.gameObject);
				Invoker("CloseButton", p.transform, "BUTTON_CLOSE", p, "Deactivate");
			});
			Button<ButtonViewPopup>("AboutButton", t, "BUTTON_ABOUT", b => b.mPopup = aboutPopup);
			Button<ButtonViewTextScrollPopup>("RulesButton", t, "BUTTON_RULES", b => b.mRequest = new TextScrollPopups.ScrollTextPopupRequest
			{
				Title = "RULES_TITLE", Text = "RULES_TEXT", ReturnButtonText = "BUTTON_OK", UseTag = true
			});
			Button<ButtonViewTextAssetScrollPopup>("TermsButton", t, "BUTTON_TERMS", b =>
			{
				b.mRequest = new TextScrollPopups.ScrollTextPopupRequest { Title = "BUTTON_TERMS", ReturnButtonText = "BUTTON_OK", UseTag = true };
				b.mAsset = Resources.Load<TextAsset>("Terms");
				b.mI18NAssets = new[] { new I18NTextAsset { LanguageCode = "fr", Asset = Resources.Load<TextAsset>("Terms_fr") } };
			});
			Add<LanguageMaterialSwitch>(Quad("Flag", t).gameObject, m => m.mMaterials = new[] { new Material { name = "Flag_en" }, new Material { name = "Flag_fr" } });
			return screen;
		}

		static GameObject SignIn(Transform parent)
		{
			GameObject screen = Go("_07SignIn", parent, false);
			Tag("Title", screen.transform, "SIGN_IN_TITLE");
			Add<GUISignInManager>(screen, g => { g.mSignInScreenID = "_07SignIn"; g.mEmail = Text("Email", screen.transform); });
			Add<BackToMenu>(screen, b => b.mMenuScreenID = "_02MainMenu");
			SwitchScreen("BackButton", screen.transform, "BUTTON_BACK", "_02MainMenu");
			return screen;
		}

		static GameObject Profile(Transform parent, Player[] players)
		{
			GameObject screen = Go("_08Profile", parent, false);
			Tag("Title", screen.transform, "BUTTON_PROFILE");
			foreach (Player p in players) { Invoker("Buy" + p.name, screen.transform, "BUTTON_BUY_PLAYER", p, "BuyForCoins"); }
			Add<ShowWalletAmount>(Sprite("Credits", screen.transform).gameObject);
			Add<TestPriceGet>(screen);
			Add<BackToMenu>(screen, b => b.mMenuScreenID = "_02MainMenu");
			SwitchScreen("BackButton", screen.transform, "BUTTON_BACK", "_02MainMenu");
			return screen;
		}

		/// <summary>The players of the select-player list, with the game's GUIDs and their unlock sound.</summary>
		static Player[] Players(Transform parent)
		{
			GameObject players = Go("Players", parent);
			string[] guids = { "4d7f9cdeeeac4d2d8314efb4bc7cc71d", "2b081e1bcb144d80b35f7687b7055170", "2b17287f098c4dffbf11353d75781fb3", "e3496d6ffcc7461ba528de13b3ac7730", "e8f69666fdc34df2b9a9145e0b7242f1" };
			string[] names = { "Alex Striker", "Ben Volley", "Carlos Curl", "Dan Header", "Eli Rocket" };
			int[] costs = { 0, 400, 1000, 2000, 4000 };
			return Add<PlayerManager>(players, m => m.mPlayers = System.Linq.Enumerable.Range(0, guids.Length).Select(i => Add<Player>(Go("Player" + i, players.transform), p =>
			{
				p.mGUID = guids[i];
				p.mPlayerIndex = i;
				p.mProgressCost = costs[i];
				p.mPlayerInfo = System.Linq.Enumerable.Range(0, 7).Select(_ => new PlayerInfo { mName = names[i] }).ToArray();
				p.mUnlockSound = Example.Sound.Effect(p.gameObject, Example.Sound.Unlock);
			})).ToArray()).mPlayers;
		}

		/// <summary>The token shop popup with its rows: need more money, description, and one a pack.</summary>
		public static void TokenShop(GameObject root)
		{
			GetTokensManager manager = Add<GetTokensManager>(root);
			Popup popup = Popup<Popup>("GetTokensPopup", root.transform, p =>
			{
				Add<BackDismissPopup>(p.gameObject, d => d.mPopup = p);
				Add<BlockBackToMenu>(p.gameObject);
			});
			Transform t = popup.transform;
			manager.mPopup = popup;
			manager.mTeamText = Sprite("Team", t);
			manager.mCurrentTokensText = Sprite("Tokens", t);
			manager.mLoadingObject = Tag("Loading", t, "SPLASH_LOADING").gameObject;
			manager.mErrorMessageObject = Go("Message", t);
			manager.mErrorMessage = Text("Text", manager.mErrorMessageObject.transform);
			manager.mSelectionObject = Go("Selection", t);
			manager.mSelectionScroll = Add<UIScrollList>(Go("Scroll", manager.mSelectionObject.transform));
			manager.mSelectionMarker = Go("SelectionMarker", manager.mSelectionObject.transform);
			manager.mConfirmButton = Invoker("ConfirmButton", t, "BUTTON_CONFIRM_PURCHASE", manager, "Confirm").gameObject;
			Invoker("HistoryButton", t, "BUTTON_TRANSACTION_HISTORY", manager, "ShowTransactionHistory");
			Invoker("CloseButton", t, "BUTTON_CLOSE", popup, "Deactivate");
			manager.mNeedMoneyTemplate = Row("NeedMoreMoneyRow", "TOKENS_NEED_MORE_MONEY");
			manager.mDescriptionTemplate = Row("DescriptionRow", "TOKENS_DESCRIPTION");
			manager.mSelectionTemplate = Engine.Prefab(() =>
			{
				GameObject row = Go("PackRow");
				Add<UIListItemContainer>(row);
				Add<SelectTokenHelper>(row, h =>
				{
					h.mTitle = Text("Title", row.transform);
					h.mTotalAmount = Sprite("Amount", row.transform);
					h.mPrice = Sprite("Price", row.transform);
					h.mStampSpecialOffer = Text("SpecialOffer", row.transform);
					h.mStampBestValue = Text("BestValue", row.transform);
					h.mTokenIcons = new[] { new SelectTokenHelper.TokensIcon { mID = "Chest of tokens", mObject = Go("ChestIcon", row.transform) } };
					h.mButtonSelectTokenPurchase = Button<ButtonSelectTokenPurchase>("SelectButton", row.transform, "BUTTON_SELECT");
				});
				return row;
			});
		}

		static GameObject Row(string name, string tag)
		{
			return Engine.Prefab(() =>
			{
				GameObject row = Go(name);
				Add<UIListItemContainer>(row);
				Tag("Text", row.transform, tag);
				return row;
			});
		}

		static LanguageChoicePopup LanguageChoice;

		static void LanguagePopup(Transform root)
		{
			Add<LanguageSettingsManager>(root.gameObject);
			LanguageChoice = Popup<LanguageChoicePopup>("LanguageChoicePopup", root, p =>
			{
				Tag("Title", p.transform, "LANGUAGE_TITLE");
				p.mPopUpTrans = Go("Buttons", p.transform).transform;
				p.mMaxHorizontal = 4f;
				p.mVerticalSpacing = 1f;
				p.mLanguageButtonPrefab = Engine.Prefab(() =>
				{
					LanguageSettingButton b = Button<LanguageSettingButton>("LanguageButton", null, null);
					b.mSelectedObject = Go("Selected", b.transform);
					return b.gameObject;
				}).GetComponent<LanguageSettingButton>();
				Add<BackDismissPopup>(p.gameObject, d => d.mPopup = p);
				Add<BlockBackToMenu>(p.gameObject);
			});
			root.GetComponent<LanguageSettingsManager>().mPopup = LanguageChoice;
		}

		public static void ChoicePopups(Transform root)
		{
			Add<ChoicePopups>(root.gameObject, c =>
			{
				c.mPopup = Popup<Popup>("ChoicePopup", root, p => Add<BlockBackToMenu>(p.gameObject));
				c.mTitle = Text("Title", c.mPopup.transform);
				c.mText = Text("Text", c.mPopup.transform);
				c.mError = Go("Error", c.mPopup.transform);
				c.mA_ButtonText = ChoiceButton("ButtonA", c.mPopup.transform, true);
				c.mB_ButtonText = ChoiceButton("ButtonB", c.mPopup.transform, false);
				c.mSmallPopup = Popup<Popup>("SmallChoicePopup", root, p => Add<BlockBackToMenu>(p.gameObject));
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

		public static void TextScrollPopups(Transform root)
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
