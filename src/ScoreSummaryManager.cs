/*
 * Shows a shot or session score breakdown and counts the numbers up while an animation runs.
 * ShowScore only stores a config and sets a flag. The next Update applies that config, resets the
 * progress fields and starts ScoreAnim or FailAnim, and later Updates rewrite each score text
 * whenever its progress field changes. Shot markers come from a static array that IndicateShots
 * can fill before or after the screen exists.
 */
using System;

using UnityEngine;

public class ScoreSummaryManager : MonoBehaviour {
    /// <summary>
    /// Minimum seconds between count-up tick sounds.
    /// </summary>
    private const float scoreCountInterval = 0.1f;

    public enum ShotIndicator { GOAL, FAIL, CURRENT, REMAIN }

    public class ScoreScreenConfig {
        public bool showSummary;
        public bool isChallenge;
        public bool failedAndGaveUp;
        public ScoreSummaryManager.ShotIndicator[] showShots;
        public string challengeTitle;
        public int supporterPoints;

        public double[] showShotScores;
        public double spinScore;
        public double precisionScore;
        public double goalScore;
        public double showFormBonus;

    }

    public UnityEngine.UI.Text mTitle;
    public UnityEngine.UI.Text mSubTitle;

    public GameObject mSupportPointsGainedObject;
    public SpriteText mSupportPointsText;

    public GameObject mPlayChallengeObject;
    public GameObject mDoCombos;
    public IndicateIndex mLeagueIndicator;
    public ShotIndicatorBall[] mShotIndicators;

    public GameObject mPreviousShotsObject;
    public SpriteText mPreviousShotsScore;
    public SpriteText mPowerScore;
    public SpriteText mPrecisionScore;
    public SpriteText mGoalScore;
    public GameObject mFormBonusObject;
    public SpriteText mFormBonusScore;
    public SpriteText mTotalScore;
    public GameObject mCancelToSelectChallenge;
    public GameObject mCancelToMainMenu;
    public GameObject mForwardToNextShot;
    public GameObject mForwardToSelectChallenge;
    public GameObject mForwardToMainMenu;

    /// <summary>
    /// Static so ShowScore can be called while no instance is active; the flag is consumed by the
    /// first Update that sees it.
    /// </summary>
    private static ScoreScreenConfig mConfig = null;
    private static bool mShouldConfig = false;
    private static ShotIndicator[] indicates = null;

    [HideInInspector]
    public string GOOD_GAME;
    [HideInInspector]
    public string GOAL;
    [HideInInspector]
    public string NICE_TRY;
    [HideInInspector]
    public string PRACTICE;

    /// <summary>
    /// Progress fractions that scale each displayed score; they start at 1 and are set to 0 when a
    /// config is applied, and the prev copies let Update rewrite a text only when its fraction
    /// moved.
    /// </summary>
    public float powerScoreAnim = 1;
    public float precisionScoreAnim = 1;
    public float goalScoreAnim = 1;
    public float totalScoreAnim = 1;
    private float prevPowerScoreAnim = 1;
    private float prevPrecisionScoreAnim = 1;
    private float prevGoalScoreAnim = 1;
    private float prevTotalScoreAnim = 1;
    /// <summary>
    /// Added to the spin score display so the displayed parts add up to the floored total; see
    /// ApplyConfig.
    /// </summary>
    private double mTotalCorrection = 0;

    public static bool ShouldConfig {
		get { return mShouldConfig; }
	}

	public static void ShowScore(ScoreScreenConfig newConfig) {
		mConfig = newConfig;
		mShouldConfig = true;
	}

    public Animation mScoreAnim;
    public GameObject mFinishCountingButton;
    public SoundEffect mScoreCount;
    /// <summary>
    /// True while the score animation plays, which is also when the finish-counting button is
    /// shown.
    /// </summary>
    public static bool CountingScore {
        get {
            if (Local != null) {
                return Local.mScoreAnim.isPlaying;
            }
            return false;
        }
    }

    private static ScoreSummaryManager Local = null;
    private float mScoreCountTimer = 0;

    /// <summary>
    /// Only the first instance to awaken becomes Local.
    /// </summary>
    void Awake() {
        if (Local == null) {
            Local = this;
        }
    }

    /// <summary>
    /// Texts start at 0 so no stale values show before the config is applied.
    /// </summary>
    void OnEnable() {
        if (mConfig != null) {
            mFormBonusObject.SetActive(mConfig.showFormBonus > 0);
        }
        mPreviousShotsScore.Text = "0";
        mPowerScore.Text = "0";
        mPrecisionScore.Text = "0";
        mGoalScore.Text = "0";
        mFormBonusScore.Text = "0";
        mTotalScore.Text = "0";

        Invoke("IndicateShot", 0.000001f);
    }

    /// <summary>
    /// Stores the markers for later enables and applies them at once when an instance exists.
    /// </summary>
    public static void IndicateShots(ShotIndicator[] indicate) {
        indicates = indicate;
        if (Local != null) {
            Local.IndicateShot();
        }
    }

    private void IndicateShot() {
        if (indicates != null) {
            for (int i = 0; i < mShotIndicators.Length && i < indicates.Length; ++i) {
                mShotIndicators[i].Change(indicates[i]);
            }
        }
    }

    void Update() {
        if (ShouldConfig) {
            if (mConfig != null) {
                ApplyConfig();
                if (mScoreAnim != null) {
                    mScoreAnim.Rewind();
                    // The last entry of showShotScores is the latest shot, so the array needs at
                    // least one element here; a positive score plays ScoreAnim, otherwise FailAnim
                    // plays.
                    if (mConfig.showShotScores[mConfig.showShotScores.Length - 1] > 0) {
                        mScoreAnim.Play("ScoreAnim");
                    }
                    else {
                        mScoreAnim.Play("FailAnim");
                    }
                    powerScoreAnim = 0;
                    precisionScoreAnim = 0;
                    goalScoreAnim = 0;
                    totalScoreAnim = 0;
                }
            }
            mShouldConfig = false; 
        }

        mFinishCountingButton.SetActive(CountingScore);

        bool change = false;

        if (powerScoreAnim != prevPowerScoreAnim) {
            change = true;
            if (mConfig != null) {
                mPowerScore.Text = NumberStringFormat.Format((int)Math.Floor(powerScoreAnim * (mConfig.spinScore + mTotalCorrection)));
            }
            prevPowerScoreAnim = powerScoreAnim;
        }

        if (precisionScoreAnim != prevPrecisionScoreAnim) {
            change = true;
            if (mConfig != null) {
                mPrecisionScore.Text = NumberStringFormat.Format((int)Math.Floor(precisionScoreAnim * mConfig.precisionScore));
            }
            prevPrecisionScoreAnim = precisionScoreAnim;
        }

        if (goalScoreAnim != prevGoalScoreAnim) {
            change = true;
            if (mConfig != null) {
                mGoalScore.Text = NumberStringFormat.Format((int)Math.Floor(goalScoreAnim * mConfig.goalScore));
            }
            prevGoalScoreAnim = goalScoreAnim;
        }

        if (!Mathf.Approximately(totalScoreAnim, prevTotalScoreAnim)) {
            change = true;
            if (mConfig != null) {
                // Below 1, the total shows previous shots plus a fraction of the last shot, e.g.
                // previous 100, last 50 and fraction 0.5 give 125; at 1 or more it shows the full
                // floored total.
                if (totalScoreAnim < 1) {
                    mTotalScore.Text = NumberStringFormat.Format((int)Math.Floor(PreviousShotsScore() + (totalScoreAnim * LastShotScore())));
                }
                else {
                    mTotalScore.Text = NumberStringFormat.Format((int)Math.Floor(TotalScore()));
                }
            }

            prevTotalScoreAnim = totalScoreAnim;
        }

        // The tick timer counts down only on frames where a score changed, so a tick plays at most
        // every 0.1 s while counting, e.g. roughly every sixth changing frame at 60 frames per
        // second.
        if (change) {
            mScoreCountTimer -= Time.deltaTime;
            if (mScoreCountTimer <= 0) {
                mScoreCount.Play();
                mScoreCountTimer = scoreCountInterval;
            }
        }

    }

    // Tricky: Just pretend to end the counting...
    public void FinishCounting() {
        // Jumping both clips to their end and stopping on a later call lets the counted values
        // land on their final numbers instead of halting mid-count.
        if (mScoreAnim != null) {
            mScoreAnim["ScoreAnim"].normalizedTime = 1;
            mScoreAnim["FailAnim"].normalizedTime = 1;
            Invoke("StopCounting", 0.0001f);
        }
    }

    private void StopCounting() {
        if (mScoreAnim != null) {
            mScoreAnim.Stop();
        }
    }

    /// <summary>
    /// The correction makes the floored parts agree with the floored total: shot scores 100.6 and
    /// 50.7 give a total of 151 and a previous score of 100; spin 20.5, precision 10.5, goal 19.7
    /// and no form bonus floor to 49, so 100 + 49 = 149, the correction is 2, and spin shows as 22.
    /// </summary>
    private void ApplyConfig() {
        double summaryScore = Math.Floor(mConfig.spinScore) + Math.Floor(mConfig.precisionScore) + Math.Floor(mConfig.goalScore) + Math.Floor(mConfig.showFormBonus);
        double calculateTotalScore = Math.Floor(PreviousShotsScore() + summaryScore);
        mTotalCorrection = Math.Floor(TotalScore()) - calculateTotalScore;
        if (summaryScore <= 0) { mTotalCorrection = 0; }

        mTitle.text = NeoLanguageManager.Get("SCORE_SUMMARY_NICE_TRY");
        // A summary calls GameplayHooks.SessionDone(false) and offers only a forward button, to
        // challenge select or the main menu; a per-shot screen offers the next shot plus a cancel
        // button that matches the mode.
        if (mConfig.showSummary) {
			GameplayHooks.SessionDone(false);
            mTitle.text = (mConfig.showShotScores[mConfig.showShotScores.Length - 1] > 0) ? NeoLanguageManager.Get("SCORE_SUMMARY_GOOD_GAME") : NeoLanguageManager.Get("SCORE_SUMMARY_NICE_TRY");
            mCancelToMainMenu.SetActive(false);
            mCancelToSelectChallenge.SetActive(false);
            mForwardToNextShot.SetActive(false);
            if (mConfig.isChallenge) {
                mForwardToMainMenu.SetActive(false);
                mForwardToSelectChallenge.SetActive(true);
            }
            else {
                mForwardToMainMenu.SetActive(true);
                mForwardToSelectChallenge.SetActive(false);
            }
        }
        else {
            // Per-shot titles use the language keys held in the GOAL and NICE_TRY fields rather
            // than fixed keys.
            mTitle.text = (mConfig.showShotScores[mConfig.showShotScores.Length - 1] > 0) ? NeoLanguageManager.Get(GOAL) : NeoLanguageManager.Get(NICE_TRY);
            mForwardToNextShot.SetActive(true);
            mForwardToMainMenu.SetActive(false);
            mForwardToSelectChallenge.SetActive(false);
            mCancelToMainMenu.SetActive(!mConfig.isChallenge);
            mCancelToSelectChallenge.SetActive(mConfig.isChallenge);
        }

        // In challenges, supporter points above 0 replace the combo prompt.
        mDoCombos.SetActive(mConfig.isChallenge && !(mConfig.supporterPoints > 0));
        mSupportPointsGainedObject.SetActive(mConfig.isChallenge && mConfig.supporterPoints > 0);
        mSupportPointsText.Text = mConfig.supporterPoints.ToString();

        mPlayChallengeObject.SetActive(!mConfig.isChallenge);
        mSubTitle.text = mConfig.isChallenge ? mConfig.challengeTitle : NeoLanguageManager.Get(PRACTICE);
        mFormBonusObject.SetActive(mConfig.showFormBonus > 0);
        mPreviousShotsScore.Text = NumberStringFormat.Format((int)Math.Floor(PreviousShotsScore()));
        mPowerScore.Text = Math.Floor(mConfig.spinScore + mTotalCorrection).ToString();
        mPrecisionScore.Text = Math.Floor(mConfig.precisionScore).ToString();
        mGoalScore.Text = Math.Floor(mConfig.goalScore).ToString();
        mFormBonusScore.Text = NumberStringFormat.Format(Math.Floor(mConfig.showFormBonus).ToString());
        mTotalScore.Text = Math.Floor(TotalScore()).ToString();

        Debug.Log("Spinn score: " + mConfig.spinScore + ", correction: " + mTotalCorrection);

        mLeagueIndicator.Indicate((int)ICSelectChallenge.CurrentLeague);
        mLeagueIndicator.gameObject.SetActive(mConfig.isChallenge);

        // Check for previous shots
        double totalPrevFromServer = 0;
        for (int i = 0; i < mConfig.showShotScores.Length - 1; i++) {
            totalPrevFromServer += mConfig.showShotScores[i];
        }
        // The previous-shots row appears only when the earlier shots total more than 1.
        mPreviousShotsObject.SetActive(totalPrevFromServer > 1);
    }

    /// <summary>
    /// Sums all shots except the last and floors the sum; an empty or single-entry array gives 0.
    /// </summary>
    private double PreviousShotsScore() {
        double result = 0;
        for (int i = 0; i < mConfig.showShotScores.Length - 1; i++) {
            result += mConfig.showShotScores[i];
        }
        return Math.Floor(result);
    }

    private double LastShotScore() {
        double result = 0;
        if (mConfig.showShotScores.Length > 0) {
            result = mConfig.showShotScores[mConfig.showShotScores.Length - 1];
        }
        return Math.Floor(result);
    }

    /// <summary>
    /// Floors the sum rather than each shot, e.g. 100.6 + 50.7 gives 151, not 150.
    /// </summary>
    private double TotalScore() {
        double result = 0;
        for (int i = 0; i < mConfig.showShotScores.Length; i++) {
            result += mConfig.showShotScores[i];
        }
        return Math.Floor(result);
    }
}
