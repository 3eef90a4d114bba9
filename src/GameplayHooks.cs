using System;
using UnityEngine;

/// <summary>
/// Joins the menus and the match scene: starts a session, hands the score and retry screens their
/// data, replays a bought retry and ends the session. In the match scene its instance answers the
/// score summary's buttons.
/// </summary>
public class GameplayHooks : MonoBehaviour
{
	private const string SCORE_SCREEN = "_09ScoreSummary";
	private const string RETRY_SCREEN = "_10Retry";

	private static string mSessionID = string.Empty;
	private static ScoreSummaryManager.ShotIndicator[] mIndicators;
	private static ScoreSummaryManager.ScoreScreenConfig mConfig;

	/// <summary>
	/// An empty session ID is practice.
	/// </summary>
	public static void InitializeSession(string sessionID, StageTemplate template)
	{
		mSessionID = sessionID ?? string.Empty;
		GameController.Setup(mSessionID, template);
		LoadingController.Load((int)SceneType._01Game);
	}

	public static bool IsPractice()
	{
		return string.IsNullOrEmpty(mSessionID);
	}

	public static string SessionID()
	{
		return mSessionID;
	}

	public static void ConfigScoreSummary(ScoreSummaryManager.ShotIndicator[] indicators, ScoreSummaryManager.ScoreScreenConfig config)
	{
		mIndicators = indicators;
		mConfig = config;
		ScoreSummaryManager.IndicateShots(mIndicators);
		ScoreSummaryManager.ShowScore(mConfig);
	}

	/// <summary>
	/// Giving up at the retry screen: the last shot's summary becomes the session's end.
	/// </summary>
	public static void ConfigScoreSummary()
	{
		mConfig.showSummary = true;
		mConfig.failedAndGaveUp = true;
		ScoreSummaryManager.IndicateShots(mIndicators);
		ScoreSummaryManager.ShowScore(mConfig);
	}

	public static void GoToScoreMenu()
	{
		MenuManager.GoToMenuScreen(SCORE_SCREEN);
	}

	public static void GoToRetryMenu()
	{
		MenuManager.GoToMenuScreen(RETRY_SCREEN);
	}

	/// <summary>
	/// The retry costs the price of the shop's Rebuy item.
	/// </summary>
	public static void SetRetryScreen(ScoreSummaryManager.ShotIndicator[] indicators)
	{
		ShopItem rebuy = ShopItemHandler.GetItemByLogicalIdentifier("Rebuy");
		RetryController.SetRetryScreen(indicators, rebuy != null ? rebuy.ItemIGCPrice : 0);
	}

	public static void RetrySet()
	{
		GameController.RetryShot();
	}

	/// <summary>
	/// Ends the match; the boosts bought for it are used up.
	/// </summary>
	public static void SessionDone(bool abort)
	{
		GameController.IsAbort = abort;
		GameController.SetState(GameState.Done);
		BonusData.Clear();
	}

	public void NextShot()
	{
		GameController.NextShot();
	}

	/// <summary>
	/// Leaving before the last shot aborts the session.
	/// </summary>
	public void QuitSession()
	{
		SessionDone(true);
		BackToMenu();
	}

	public void BackToMenu()
	{
		LoadingController.Load((int)SceneType._00PreLogin);
	}

	/// <summary>
	/// A failed submission offers to submit the score again.
	/// </summary>
	public static void ScoreValidationDone(WebResult result, double score, Action submitAgain, bool abort)
	{
		if (result.Success)
		{
			return;
		}
		ChoicePopups.RequestPopup(new ChoicePopups.ChoicePopupRequest()
		{
			Small = true,
			UseTags = true,
			Error = true,
			Title = "POPUP_SCORE_SUBMIT_FAIL_TITLE",
			Text = "POPUP_SCORE_SUBMIT_FAIL_DESC",
			A_ButtonText = "POPUP_SCORE_SUBMIT_FAIL_BUTTON_A",
			B_ButtonText = "POPUP_SCORE_SUBMIT_FAIL_BUTTON_B",
			B_Choice = new ChoicePopups.ChoiceDelegate(submitAgain)
		});
	}
}
