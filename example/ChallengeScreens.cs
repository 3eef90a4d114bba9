// The challenge screens of the menu scene: select challenge with its cards and won challenges,
// and the locker room; the card prefab the screen loads from Resources.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Build;

namespace Example
{
	static class ChallengeScreens
	{
		/// <summary>
		/// Must run before the menu scene asks Resources for ICChallengeTemplate; the host calls it
		/// in its constructor before it loads scene 0.
		/// </summary>
		public static void RegisterPrefabs()
		{
			Resources.Register("ICChallengeTemplate", Engine.Prefab(Card));
		}

		/// <summary>
		/// Builds one challenge card. The ICChallengeTemplate fields point at children grouped by
		/// round state: current, finished, locked challenge, locked round and unengaged. Each
		/// group's parts sit under that group's own master object.
		/// </summary>
		static GameObject Card()
		{
			GameObject card = Go("ChallengeCard");
			Transform t = card.transform;
			// Add runs this callback right after AddComponent and before it returns, so every
			// field is set before Engine.Prefab receives the card.
			Add<ICChallengeTemplate>(card, c =>
			{
				c.mChallengeTitle = Text("Title", t);
				c.mChallengeDuration = Text("Duration", t);
				c.mCurrentRoundName = Text("RoundName", t);
				c.mRoundTitle = Tag("RoundTitle", t, "SELECT_CHALLENGE_ROUND").GetComponent<Text>();
				c.mCurrentRound.mMasterObject = Go("CurrentRound", t);
				Transform cr = c.mCurrentRound.mMasterObject.transform;
				c.mCurrentRound.mQualifyingScore_Title = Sprite("QualifyingTitle", cr, "Qualifying score");
				c.mCurrentRound.mQualifyingScore_Score = Sprite("QualifyingScore", cr);
				c.mCurrentRound.mUserScore_Title = Sprite("UserTitle", cr, "Your score");
				c.mCurrentRound.mUserScore_Score = Sprite("UserScore", cr);
				// The slider only displays the score. With controlIsEnabled false it takes no
				// taps, and Host.Show does not list it as a button.
				c.mCurrentRound.mScoreSlider_Slider = Add<UISlider>(Go("Slider", cr), s => s.controlIsEnabled = false);
				c.mCurrentRound.mScoreSlider_Percentage = Sprite("Percentage", cr);
				c.mFinishedRound.mMasterObject = Go("FinishedRound", t);
				Transform fr = c.mFinishedRound.mMasterObject.transform;
				c.mFinishedRound.mTopScore_Title = Sprite("TopTitle", fr, "Top score");
				c.mFinishedRound.mTopScore_Score = Sprite("TopScore", fr);
				c.mFinishedRound.mUserScore_Title = Sprite("UserTitle", fr, "Your score");
				c.mFinishedRound.mUserScore_Score = Sprite("UserScore", fr);
				c.mLockedChallenge.mMasterObject = Go("LockedChallenge", t);
				Tag("Text", c.mLockedChallenge.mMasterObject.transform, "SELECT_CHALLENGE_LOCKED");
				c.mLockedRound.mMasterObject = Go("LockedRound", t);
				c.mLockedRound.mDuration_Title = Text("Title", c.mLockedRound.mMasterObject.transform);
				c.mLockedRound.mDuration_Duration = Text("Duration", c.mLockedRound.mMasterObject.transform);
				c.mUnengagedRound.mMasterObject = Go("UnengagedRound", t);
				Tag("Text", c.mUnengagedRound.mMasterObject.transform, "SELECT_CHALLENGE_NOT_PLAYED");
				// Creates five unlabelled round buttons, Round1 to Round5, in that order. Each has
				// Normal, Active and Over children created in that order.
				c.mRoundButtons = Enumerable.Range(1, 5).Select(i => Button<RoundButton>("Round" + i, t, null, r =>
				{
					r.mNormalObject = Go("Normal", r.transform);
					r.mActiveObject = Go("Active", r.transform);
					r.mRoundOverObject = Go("Over", r.transform);
				})).ToArray();
				// A stamp is a plain tagged text; the card keeps only its GameObject.
				c.mSTAMPCurrentlyQualified = Stamp(t, "StampCurrentlyQualified", "STAMP_CURRENTLY_QUALIFIED");
				c.mSTAMPCurrentTopScore = Stamp(t, "StampTopScore", "STAMP_TOP_SCORE");
				c.mSTAMPQualified = Stamp(t, "StampQualified", "STAMP_QUALIFIED");
				c.mSTAMPWinner = Stamp(t, "StampWinner", "STAMP_WINNER");
				c.mPrizeImage = Quad("PrizeImage", t).gameObject;
				c.mLoadingIndicator = Tag("Loading", t, "SPLASH_LOADING").gameObject;
				// Hidden from the start, so the loading text stays out of show and Find until
				// something activates it.
				c.mLoadingIndicator.SetActive(false);
				c.mSFXGeneral = Example.Sound.Effect(card, Example.Sound.Click);
				// These buttons reach the card only by method name, ViewPrize and ViewRules. The
				// card keeps no reference to them.
				Invoker("PrizeButton", t, "BUTTON_VIEW_PRIZE", c, "ViewPrize");
				Invoker("RulesButton", t, "BUTTON_VIEW_RULES", c, "ViewRules");
			});
			return card;
		}

		static GameObject Stamp(Transform parent, string name, string tag) { return Tag(name, parent, tag).gameObject; }

		public static GameObject SelectChallenge(Transform parent)
		{
			// Created inactive, so the screen and all its children stay out of Find and Show until
			// it is activated.
			GameObject screen = Go("_05SelectChallenge", parent, false);
			Transform t = screen.transform;
			Tag("Title", t, "BUTTON_CHALLENGES");
			GameObject highScores = Go("HighScores", t);
			ICSelectChallenge manager = Add<ICSelectChallenge>(screen, m =>
			{
				// The scroll list sits under HighScores, the same object that WonChallenges later
				// passes to its manager as mHighScoreList.
				m.mUIScrollList = Add<UIScrollList>(Go("Cards", highScores.transform));
				m.mNoChallengesObject = Tag("NoChallenges", t, "SELECT_CHALLENGE_NONE").gameObject;
				// These IDs match the GameObject names of the other screens: LockerRoom names its
				// screen _06LockerRoom.
				m.mMenuBackID = "_02MainMenu";
				m.mMenuForwardID = "_06LockerRoom";
				// All four sound fields share one click effect.
				m.mSFXForward = m.mSFXBackward = m.mSFXScrollLeft = m.mSFXScrollRight = Example.Sound.Effect(screen, Example.Sound.Click);
			});
			// Assigned after Add returns, because Invoker needs the finished manager as its call
			// target.
			manager.mScrollLeftArrow = Invoker("ScrollLeft", t, "BUTTON_PREVIOUS", manager, "ScrollListLeft").gameObject;
			manager.mScrollRightArrow = Invoker("ScrollRight", t, "BUTTON_NEXT", manager, "ScrollListRight").gameObject;
			Invoker("BackButton", t, "BUTTON_BACK", manager, "GoBack");
			// Starting the game asks the server for a session, and going forward opens the locker room.
			GameObject play = Go("PlayButton", t);
			Tag("Label", play.transform, "BUTTON_PLAY_CHALLENGE");
			// The locker room opens half a second later, once the session and the form have arrived.
			Add<UIButton>(play, b => { b.scriptWithMethodToInvoke = manager; b.methodToInvoke = "GoForward"; b.delay = 0.5f; });
			// The failure popup is parented to the screen, not to the play button. Its OK button
			// calls Deactivate on the popup itself.
			Add<ButtonStartGame>(play, b => b.mWrongVersion = Popup<Popup>("StartGameFailedPopup", t, p =>
			{
				Tag("Text", p.transform, "POPUP_START_GAME_FAILED");
				Invoker("CloseButton", p.transform, "BUTTON_OK", p, "Deactivate");
			}));
			Add<BackToMenu>(screen, b => b.mMenuScreenID = "_02MainMenu");
			// Called last, once HighScores exists and can be handed to the won-challenges manager.
			WonChallenges(screen, highScores);
			return screen;
		}

		/// <summary>
		/// The manager's fields are set by name through reflection. Set searches public and private
		/// instance fields, so a misspelled name makes GetField return null and SetValue throw.
		/// </summary>
		static void WonChallenges(GameObject screen, GameObject highScores)
		{
			Transform t = screen.transform;
			// This button gets no label tag, only an empty Text named Label.
			Button<ButtonShowWonChallenges>("WonChallengesButton", t, null, b => Text("Label", b.transform));
			GameObject list = Go("WonChallenges", t);
			// After the button, whose Awake the list's OnEnable needs.
			Add<WonChallengesManager>(Go("WonChallengesManager", t), w =>
			{
				Set(w, "mWonChallengesList", list);
				Set(w, "mHighScoreList", highScores);
				Set(w, "mOpenPopupButton", Button<ButtonVictoryPopup>("ClaimPrizeButton", list.transform, "BUTTON_SEND_WINNER_MAIL").gameObject);
				// The column roots are written into the object this field holds, each under "m" +
				// column + "Root". For example, the column Date sets mDateRoot.
				object fields = Get(w, "mChallengeDataFields");
				foreach (string column in new[] { "Date", "Name", "Prize", "Score" })
				{
					GameObject root = Go(column, list.transform);
					// Each column gets three rows, Row0 to Row2. Name rows are Unity UI Texts; the
					// other columns use SpriteTexts.
					for (int i = 0; i < 3; i++) { if (column == "Name") { Text("Row" + i, root.transform); } else { Sprite("Row" + i, root.transform); } }
					Set(fields, "m" + column + "Root", root);
				}
			});
		}

		public static GameObject LockerRoom(Transform parent)
		{
			// Like the select screen, built inactive under the given parent.
			GameObject screen = Go("_06LockerRoom", parent, false);
			Transform t = screen.transform;
			Tag("Title", t, "LOCKER_ROOM_TITLE");
			Add<ShowWalletAmount>(Sprite("Credits", t).gameObject);
			var manager = Add<LockerRoomManager>(screen);
			// Creates four boost slots in the order listed. For example, "Precision" makes the
			// slot PrecisionBoost, whose bar and button texts read Precision.
			manager.mLockerItems = new[] { "Precision", "Spin", "Power", "Reflexes" }.Select(e => Item(t, e + "Boost", e)).ToArray();
			// The form slot is built the same way but is kept apart from mLockerItems.
			manager.mMatchForm = Item(t, "MatchForm", "Form");
			// One button without a label; the AddAll and ClearAll texts below are both its
			// children.
			manager.mButtonAddClear = Invoker("AddClearButton", t, null, manager, "ToggleAddClear");
			manager.mAddText = Tag("AddAll", manager.mButtonAddClear.transform, "BUTTON_ADD_ALL").gameObject;
			manager.mClearText = Tag("ClearAll", manager.mButtonAddClear.transform, "BUTTON_CLEAR_ALL").gameObject;
			manager.mButtonPurchase = Button<ButtonPurchase>("BuyButton", t, "BUTTON_BUY_BOOSTS", b =>
			{
				b.mCostText = Sprite("Cost", b.transform);
				b.mAffordableObject = Go("Affordable", b.transform);
				b.mNotAffordableObject = Tag("NotAffordable", b.transform, "TOKENS_NEED_MORE_MONEY").gameObject;
			});
			manager.mButtonPlay = Invoker("PlayButton", t, "BUTTON_PLAY_CHALLENGE", manager, "Play");
			manager.mSFXAddAll = manager.mSFXClearAll = Example.Sound.Effect(screen, Example.Sound.Click);
			// The back button leads to _05SelectChallenge, the name SelectChallenge gives its
			// screen.
			MenuScene.SwitchScreen("BackButton", t, "BUTTON_BACK", "_05SelectChallenge");
			return screen;
		}

		/// <summary>A locker slot; the bar text names the effect, as the slot reads it.</summary>
		static LockerItem Item(Transform parent, string name, string effect)
		{
			GameObject slot = Go(name, parent);
			return Add<LockerItem>(slot, l =>
			{
				l.mBar = Add<UISlider>(Go("Bar", slot.transform), s => s.controlIsEnabled = false);
				l.mBarText = Text("Effect", slot.transform, effect);
				l.mBarHint = Text("Hint", slot.transform);
				// The toggle's state names come from LockerItem's constants, in the order normal,
				// active, disabled.
				l.mButton = Add<UIStateToggleBtn>(Go("Toggle", slot.transform), b => b.stateNames = new[] { LockerItem.STATE_NORMAL, LockerItem.STATE_ACTIVE, LockerItem.STATE_DISABLED });
				l.mButtonText = Text("Label", l.mButton.transform, effect);
				l.mButtonPrice = Sprite("Price", l.mButton.transform);
				l.mSaleStamp = Sprite("Sale", slot.transform);
				// Selecting and deselecting share one click effect.
				l.mSFXSelect = l.mSFXDeSelect = Example.Sound.Effect(slot, Example.Sound.Click);
			});
		}
	}
}
