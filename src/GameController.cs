/*
 * Drives one five-shot session through a state machine: Tutorial, Intro, Waiting, Playing, then
 * Won or Lost, and finally Done. LSetState does each state's work by calling the stage generator,
 * ball, launcher, camera, music, feedback and score components. Intro pans the camera and returns
 * through IntroFinished to Waiting, and practice skips Intro. After Won or Lost the score screens
 * are configured, and GameplayHooks switches menus after a delay. Done ends the score session and,
 * for a challenge with a session ID, submits the score over the web. Static accessors let other
 * scripts change state through the last instance that ran Awake.
 */
using System;
using UnityEngine;
using P31RestKit;

[System.Serializable]
public class GameplayMusic
{
	public string ChargeMusic;
	public string FlyMusic;
	public float MusicVolume;
	public float QuickFadeSpeed;
	public float SlowFadeSpeed;
}

public class GameController : MonoBehaviour 
{
    static GameController Instance = null;

    public BallControl mBallControl;
    public Launcher mLauncher;
    public Stage mStage;
	public StageGenerator mStageGenerator;
    public StageTemplate mStageTemplate;
	public GameplayMusic mGamePlayMusic;

    public Camera mGameCam;
    public GameObject mGUIBackground;

    public HowToPlay mTutorial;
    public PlayerCharacter mPlayerCharacter;
    public SpriteText mPlayerName;
    public AnimatedObject mPanCamera;
	
	static GameState mState;
    int mCurrentShot;
    /// <summary>
    /// Set by Setup before the scene loads; when present it overrides the template assigned in the
    /// inspector.
    /// </summary>
    static StageTemplate mStaticStageTemplate;
    /// <summary>
    /// A non-empty ID marks a challenge session; it decides score submission and the challenge
    /// flags on the score screen.
    /// </summary>
    static string mSessionID;
	/// <summary>
	/// Static so the flag set in Intro is still seen by the Waiting state that follows it.
	/// </summary>
	static bool mStageIsGenerated = false;
	bool mTutorialDone;

	public static bool IsPractice
	{
		get
		{
			return GameplayHooks.IsPractice();
		}
	}

	public static bool Playing
	{
		get
		{
			return mState == GameState.Playing;
		}
	}

    public static bool IsAbort { get; set; }

	void Awake()
	{
		Instance = this;

		if (mStaticStageTemplate != null)
		{
			// The stage template must be in place before Start, because Start can enter Intro,
			// which builds the stage from mStageTemplate.
			mStageTemplate = mStaticStageTemplate;
		}

		// Resets the session score and shot slots each time this controller wakes.
		ScoreHandler.BeginSession();

		if (!IsPractice) 
		{
			PlayerAssets assets = AssetBundleManager.GetPlayerAsset(ICPlayerManager.GetCurrentUsedPlayer().LogicalIndex);
			
			mPlayerCharacter.SetPlayer(
				assets.Tex_Happy,
				assets.Skin,
				ICPlayerManager.GetCurrentUsedPlayer().ShopItem.ItemName
			);

            Debug.Log("Practise: " + IsPractice 
                + ", Logical index: " + ICPlayerManager.GetCurrentUsedPlayer().LogicalIndex 
                + ", ItemName: " + ICPlayerManager.GetCurrentUsedPlayer().ShopItem.ItemName);
		}

        // Read once; Start uses it to choose between the tutorial and normal play.
        mTutorialDone = HowToPlay.ShouldHide;
	}

	void Start () 
	{
        mPanCamera.SetActive(false);
        if (!mTutorialDone)
        {
            LSetState(GameState.Tutorial);
        }
        else if (IsPractice)
        {
            LSetState(GameState.Waiting);
        }
        else
        {
            LSetState(GameState.Intro);
        }
				
        mPlayerName.Text = IsPractice ? string.Empty : ICPlayerManager.GetCurrentUsedPlayer().ShopItem.ItemName;

        // Intro's camera pan returns control through IntroFinished, which moves to Waiting.
        mPanCamera.OnEndEvent += IntroFinished;
	}

    public static void Setup(string sessionID, StageTemplate template)
    {
        mSessionID = sessionID;
        mStaticStageTemplate = template;
    }

    void IntroFinished()
    {
        mPanCamera.SetActive(false);
        mPlayerCharacter.SetState(false);
        SetState(GameState.Waiting);
    }

    public static void SetState(GameState state)
	{
		Instance.LSetState(state);
	}
	
	public void LSetState(GameState state)
	{
        mState = state;

        double score = 0;
		switch (mState)
		{
            case GameState.Tutorial:
                FeedbackHandler.SetActive(false);
				EliasMusicManager.FadeOutAllMusic();
                mTutorial.SetState(true);
                break;

            case GameState.Intro:
                FeedbackHandler.SetActive(false);
                SetCamera(false);

				// Create returns an x position; both the ball and the player figure are lined up
				// on it.
				float x = mStageGenerator.Create(mStageTemplate);
				mBallControl.Reset(x);

				Vector3 playerPos = mPlayerCharacter.mTrans.position;
				playerPos.x = x;
				mPlayerCharacter.mTrans.position = playerPos;

                mPlayerCharacter.SetState(true);
                mPanCamera.PlayAnimation();

                // Tells the next Waiting state that this shot's stage already exists, so it is not
                // generated twice.
                mStageIsGenerated = true;
                break;

			case GameState.Waiting:
                mPlayerCharacter.SetState(false);
                FeedbackHandler.SetActive(true);
                SetCamera(true);
                Speedometer.Reset();
                FeedbackHandler.Reset();
				// Practice goes straight to Waiting without Intro, so the stage is built here in
				// that case.
				if (!mStageIsGenerated) 
				{
					mBallControl.Reset(mStageGenerator.Create(mStageTemplate));
				}
                // Cleared so the next shot's Waiting builds a new stage unless another Intro has
                // run first.
                mStageIsGenerated = false;
                mLauncher.Begin();
                CameraController.Reset();
				EliasMusicManager.FadeInMusic(mGamePlayMusic.ChargeMusic,mGamePlayMusic.MusicVolume,mGamePlayMusic.SlowFadeSpeed);
				EliasMusicManager.FadeOutMusicWithSpeed(mGamePlayMusic.FlyMusic,mGamePlayMusic.QuickFadeSpeed);
				break;

            case GameState.Playing:
                FeedbackHandler.SetActive(true);
                SetCamera(true);
                // Scoring for the shot starts with the launch force before the ball is launched,
                // so hits recorded during flight land in a fresh ShotResult.
                ScoreHandler.BeginShot(Launcher.LaunchForce);
                mStage.Initiate(mBallControl.mBall);
                mBallControl.Launch(Launcher.LaunchForce, mStageTemplate);
                LocateNextTarget();

                FeedbackHandler.Launch(Launcher.LaunchForce);
				EliasMusicManager.PlayMusic(mGamePlayMusic.FlyMusic,mGamePlayMusic.MusicVolume);
				EliasMusicManager.StopMusic(mGamePlayMusic.ChargeMusic);
				break;

			case GameState.Won:
                // EndShot also moves ScoreHandler to its next shot slot, so the result read by
                // ShotWon is the one just finished.
                score = Math.Floor(ScoreHandler.EndShot(true, SupporterTicker.Score));
                FeedbackHandler.ChangePortrait(PortraitState.happy, 3f);
                Speedometer.Reset();
                ShotWon((float)score);
                FeedbackHandler.Goal(0.01f);
                FeedbackHandler.LaunchCrowdPhotos();
                // mCurrentShot counts from 0, so confetti appears only on the fifth shot.
                if (mCurrentShot >= 4)
                {
                    FeedbackHandler.LaunchConfetti();
                }
                // Freezes the camera toward a fixed depth; Waiting calls CameraController.Reset to
                // let it follow again.
                CameraController.Stop();
                break;

            case GameState.Lost:
                score = Math.Floor(ScoreHandler.EndShot(false, SupporterTicker.Score));
                FeedbackHandler.ChangePortrait(PortraitState.sad, 3f);
                Speedometer.Reset();
                ShotLost((float)score);
                FeedbackHandler.Miss();
                CameraController.Stop();
				break;

            case GameState.Done:
                ScoreHandler.EndSession();
                FeedbackHandler.Reset();
                EliasMusicManager.FadeOutAllMusic();
                FinishSession();
				break;
		}

        // Any state other than Tutorial hides the tutorial, so every transition out of it closes
        // it.
        if (mState != GameState.Tutorial)
        {
            mTutorial.SetState(false);
        }
	}

    void SetCamera(bool gameCam)
    {
        mGameCam.enabled = gameCam;
    }

    public static void NextShot()
    {
        // Counts shots taken in this session; this counter is separate from ScoreHandler's shot
        // index, which advances only on a goal or in practice.
        Instance.mCurrentShot++;
        if (Instance.mCurrentShot >= 5)
        {
            IsAbort = false;
            SetState(GameState.Done);
        }
        else
        {
            // Forces a garbage collection between shots, before the next stage is built.
            System.GC.Collect();

            if (IsPractice)
            {
                SetState(GameState.Waiting);
            }
            else
            {
                SetState(GameState.Intro);
            }
        }
    }
    public static void RetryShot()
    {
        if (IsPractice)
        {
            SetState(GameState.Waiting);
        }
        else
        {
            SetState(GameState.Intro);
        }
    }

    void ShotWon(float score)
    {
        // Builds the five-slot progress strip: slots with no ShotResult yet show REMAIN, the
        // others show GOAL or FAIL.
        ScoreSummaryManager.ShotIndicator[] indicators = new ScoreSummaryManager.ShotIndicator[5];
        for (int i = 0; i < indicators.Length; i++)
        {
            if (ScoreHandler.SessionResult.mShots[i] == null)
            {
                indicators[i] = ScoreSummaryManager.ShotIndicator.REMAIN;
            }
            else
            {
                indicators[i] = ScoreHandler.SessionResult.mShots[i].mGoal ? ScoreSummaryManager.ShotIndicator.GOAL : ScoreSummaryManager.ShotIndicator.FAIL;
            }
        }
        GameplayHooks.ConfigScoreSummary(indicators, ConfigureScoreScreen(score));
        // Invoke looks up the method by name, so renaming InvokedShotWon silently breaks this
        // delay.
        Invoke("InvokedShotWon", 3.5f);
    }

    void InvokedShotWon()
    {
        FeedbackHandler.SetActive(false);
        GameplayHooks.GoToScoreMenu();
    }
		
	void ShotLost(float score)
	{
		ScoreSummaryManager.ShotIndicator[] indicators = new ScoreSummaryManager.ShotIndicator[5];
        for (int i = 0; i < indicators.Length; i++)
        {
            if (ScoreHandler.SessionResult.mShots[i] == null)
            {
                indicators[i] = ScoreSummaryManager.ShotIndicator.REMAIN;
            }
            else
            {
                indicators[i] = ScoreHandler.SessionResult.mShots[i].mGoal ? ScoreSummaryManager.ShotIndicator.GOAL : ScoreSummaryManager.ShotIndicator.FAIL;
            }
        }
        // A lost shot passes a score of 0, so the per-shot breakdown is left out, and in a
        // challenge the summary is shown.
        GameplayHooks.ConfigScoreSummary(indicators, ConfigureScoreScreen(0));

        if (!IsPractice)
        {
            GameplayHooks.SetRetryScreen(indicators);
            Invoke("InvokedShotLost", 1.5f);
        }
        else
        {
            // In practice a miss follows the same score-menu route as a goal, after the shorter
            // delay.
            Invoke("InvokedShotWon", 1.5f);
        }
	}

    void InvokedShotLost()
    {
        FeedbackHandler.SetActive(false);
        GameplayHooks.GoToRetryMenu();
    }
		

    ScoreSummaryManager.ScoreScreenConfig ConfigureScoreScreen(float score)
    {
        ScoreSummaryManager.ScoreScreenConfig config = new ScoreSummaryManager.ScoreScreenConfig();

        // One entry per shot so far, including the current one: on the third shot (index 2) three
        // scores are shown.
        config.showShotScores = new double[mCurrentShot + 1];
        for (int i = 0; i < config.showShotScores.Length; i++)
        {
            if (ScoreHandler.SessionResult.mShots[i] == null)
            {
                config.showShotScores[i] = 0;
            }
            else
            {
                config.showShotScores[i] = ScoreHandler.SessionResult.mShots[i].mScore;
            }
        }

        // The summary appears after the last shot (index 4 with five slots) or when a challenge
        // shot scores nothing.
        config.showSummary = mCurrentShot >= ScoreHandler.SessionResult.mShots.Length - 1 || (!string.IsNullOrEmpty(mSessionID) && score <= 0);

        config.isChallenge = !string.IsNullOrEmpty(mSessionID);
        config.challengeTitle = ICSelectChallenge.CurrentChallengeName;

        if (score > 0)
        {
            // Uses this controller's shot index, which NextShot has not yet advanced.
            ShotResult shot = ScoreHandler.SessionResult.mShots[mCurrentShot];
            config.spinScore = shot.mSpinnScore;
            config.precisionScore = shot.mPrecisionScore;
            config.goalScore = shot.mBarScore;
            config.showFormBonus = shot.mFormScore;
            config.supporterPoints = shot.mPickupScore;
        }

        return config;
    }

    void FinishSession()
    {
        if (IsPractice && IsAbort)
        {
            // Practice runs abandoned early reload scene 0.
            LoadingController.Load(0);
        }

        // Only challenge sessions with a score above 5 are submitted; the spinning indicator count
        // raised here is lowered again in FinishSessionDone.
        if (!string.IsNullOrEmpty(mSessionID) && ScoreHandler.Score > 5)
        {
            SpinningFootballManager.IncreaseSpinningFootball();
            WebResult web = WebServices.SubmitScore(mSessionID, ScoreHandler.Score, ScoreHandler.SessionResult);
            web.OnCompleteEvent = FinishSessionDone;
        }
    }

    void FinishSessionDone(WebResult result)
    {
        SpinningFootballManager.DecreaseSpinningFootball();
        // FinishSession itself is handed over as a callback, alongside the result and the abort
        // flag.
        GameplayHooks.ScoreValidationDone(result, ScoreHandler.Score, FinishSession, IsAbort);

        if (!result.Success)
        {
            Debug.LogError("Score submission error: " + result.Error);
        }
    }

	public static void LocateNextTarget()
	{
		Instance.mStage.FindNextTarget();
	}
}
