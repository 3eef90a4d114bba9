/*
 * Keeps score for a session of five shots and steers the ball's power while in flight.
 * BeginSession clears the totals; BeginShot opens a ShotResult with ten target slots and resets
 * the feedback thresholds. During flight, each target needs both a spin and a precision
 * registration; the second of the pair scores that target, changes the power bar, the speedometer
 * and the ball speed, and triggers feedback and hit effects on the target given to
 * RegisterCurrentTarget. EndShot adds the power-bar and form bonuses for a goal and returns the
 * shot's score.
 */
using UnityEngine;
using System;
using P31RestKit;

public class ScoreHandler : MonoBehaviour 
{
	const double PrecisionBaseScore = 20000;
	const double PrecisionFactorScore = -5000;
	const double PrecisionPowerScore = 1.5;
	
	const double SpinBaseScore = 20000;
	const double SpinFactorScore = -5000;
	const double SpinPowerScore = 1.5;
	
	const double InterceptPowerLoss = 0.40F;
	const double MaxPowerBar = 1F;
	const double PowerBarCurveIncrease = 0.35;
	const double PowerBarCurveAdd = 4;
	const double PowerBarCurveDenom = 5F;
	const double MAX_ACTIVITY_BONUS = 0.075;

    const float mFlawless = 0.99F;
    const float mPerfect = 0.95F;
    const float mExcellent = 0.90F;
    const float mImpressive = 0.80F;
    const float mGreat = 0.70F;
    const float mGood = 0.60F;
    const float mOK = 0.50F;
    const float mClose = 0.40F;

    static float[] mFeedbackLevels = null;
    public static float[] FeedbackLevels { get { return mFeedbackLevels; } }

    public static double Score { get { return mScore; } }
    static double mScore = 0;
    static double mCurrentShotScore = 0;
    static double mPowerBar = 0;
	static double mInputs;

    static double PrecisionBonus { get { return BonusData.PrecisionBonus; } }
    static double SpinBonus { get { return BonusData.SpinBonus; } }

	static SessionResult mSessionResult;
	public static SessionResult SessionResult { get { return mSessionResult; } }
	
	/// <summary>
	/// Advances only on a goal or in practice, so a missed non-practice shot is replayed into the
	/// same slot, which BeginShot overwrites.
	/// </summary>
	static int mCurrentShot = 0;
	static int mCurrentTarget = 0;
	static int mAssignDone = 0;
	
	static StageTarget mCurrentStageTarget;

    public static void BeginSession()
    {
        mScore = 0;
        mSessionResult = new SessionResult();
		mCurrentShot = 0;
        mSessionResult.mShots = new ShotResult[5];
        mSessionResult.mUsedPlayer = ICPlayerManager.mCurrentUsedPlayer;
    }
	public static void BeginShot (float launchPower) 
	{
		mPowerBar = launchPower;
		// Number of target slots per shot, also used as the divisor in the power-bar refinement.
		mInputs = 10;
        mCurrentTarget = 0;
        mAssignDone = 0;
        mCurrentShotScore = 0;

        // Thresholds are ascending; index i is the lowest level a target score must reach to get
        // feedback i.
        mFeedbackLevels = new float[9];
        mFeedbackLevels[0] = 0;
        mFeedbackLevels[1] = mClose;
        mFeedbackLevels[2] = mOK;
        mFeedbackLevels[3] = mGood;
        mFeedbackLevels[4] = mGreat;
        mFeedbackLevels[5] = mImpressive;
        mFeedbackLevels[6] = mExcellent;
        mFeedbackLevels[7] = mPerfect;
        mFeedbackLevels[8] = mFlawless;

        mSessionResult.mShots[mCurrentShot] = new ShotResult();
        mSessionResult.mShots[mCurrentShot].mBoosts = BonusData.GetBonusIDs(); 
        mSessionResult.mShots[mCurrentShot].mScoreResults = new ScoreResult[(int)mInputs];
        mSessionResult.mShots[mCurrentShot].mLaunchPower = launchPower;

        for (int i = 0; i < mSessionResult.mShots[mCurrentShot].mScoreResults.Length; i++)
        {
            mSessionResult.mShots[mCurrentShot].mScoreResults[i] = new ScoreResult();
        }
	}
	
	public static void RegisterSpin (double spin, bool missedTap) 
	{
		double preScore = spin * (1 + SpinBonus * (1 - spin));
		// With no bonus, spin 1 scores 20000 − 5000·1 = 15000, and spin 0.25 scores 20000 − 5000·2
		// = 10000; spin 0.04 would go negative and is clamped to 0.
		double railScore = Math.Max(0, (preScore <= 0) ? 0 : SpinBaseScore + SpinFactorScore * Math.Pow(preScore, 1 - SpinPowerScore));
		
		mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Spin = spin;
		mSessionResult.mShots[mCurrentShot].mSpinnScore += railScore;
		mCurrentShotScore += railScore;
		
		mAssignDone++;
		// The missed-tap flag only matters when this call completes the target's pair; a
		// completing precision call always passes false.
		CheckCurrentTarget(missedTap);
	}
	
	public static void RegisterPrecision(double precision)
	{
		double preScore = precision * (1 + PrecisionBonus * (1 - precision));
		double railScore = Math.Max(0, (preScore <= 0) ? 0 : PrecisionBaseScore + PrecisionFactorScore * Math.Pow(preScore, 1 - PrecisionPowerScore));
		
		mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Precision = precision;
		mSessionResult.mShots[mCurrentShot].mPrecisionScore += railScore;
		mCurrentShotScore += railScore;
		mAssignDone++;
		CheckCurrentTarget(false);
	}
	
	public static void RegisterIntercept()
	{
		mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Intercept = true;
		// Each intercept cuts power by 0.40, never below zero, and the ball speed follows at once.
		mPowerBar = Math.Max(0F, mPowerBar - InterceptPowerLoss);
		Speedometer.SetPower((float)mPowerBar);
		BallMovement.SetVelocity((float)mPowerBar);
	}
	
	public static void RegisterCurrentTarget(StageTarget target)
	{
		mCurrentStageTarget = target;
	}
	
	static void CheckCurrentTarget (bool missedTap) 
	{
		// Waits until both spin and precision for this target are in, in either order.
		if (mAssignDone < 2)
		{
			return;
		}
		mAssignDone = 0;
		
		double currPrecisionScore = mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Precision * (1 + PrecisionBonus * (1 - mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Precision));
		double currSpinScore = mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Spin * (1 + SpinBonus * (1 - mSessionResult.mShots[mCurrentShot].mScoreResults[mCurrentTarget].Spin));
		double currScore = ((currPrecisionScore + currSpinScore) / 2);

		// With currScore 1 and power 0.5: refinement 0.035 + 0.1 = 0.135, postMath 1, giving
		// 0.635; with currScore 0.5: (0.5 + 0.085) × 0.9 = 0.5265.
		double refinement = (PowerBarCurveIncrease / mInputs + currScore * (1 / mInputs));
		double postMath =  ((currScore + PowerBarCurveAdd) / PowerBarCurveDenom); 
		
		// A target score below 1 makes postMath less than 1, so weak hits can reduce power; the
		// result is capped at 1.
		mPowerBar = Math.Min(1F, (mPowerBar + refinement) * postMath);
		Speedometer.SetPower((float)mPowerBar);
		BallMovement.SetVelocity((float)mPowerBar);
		
		int giveFeedbackIndex = GetFeedbackIndex(currScore);
		
		if (missedTap)
		{
			FeedbackHandler.MissedTapFeedback();
		}
		else
		{
			FeedbackHandler.GiveFeedback(giveFeedbackIndex);
		}
		// Needs RegisterCurrentTarget to have been called for this target beforehand.
		mCurrentStageTarget.SetParticlesColor(FeedbackHandler.GetFeedbackColor(giveFeedbackIndex));
		// With nine levels, index 7 or 8 (0.95 and up) counts as a perfect hit, and 5 or 6 (0.80
		// and up) as a normal hit.
		if (giveFeedbackIndex >= mFeedbackLevels.Length - 2)
		{
			mCurrentStageTarget.mPerfectHit = true;
			mCurrentStageTarget.mNormalHit = true;
		}
		else if (giveFeedbackIndex >= mFeedbackLevels.Length - 4)
		{
			mCurrentStageTarget.mNormalHit = true;
		}
		mCurrentStageTarget.HitEffects();
		
		mCurrentTarget++;
	}
	
	public static int GetFeedbackIndex(double score)
	{
		// Scans from the highest threshold down; 0.85 returns 5, and anything below 0 falls
		// through to 0.
		for(int i = mFeedbackLevels.Length - 1; i >= 0; i--)
		{
			if (score >= mFeedbackLevels[i])
			{
				return i;
			}
		}
		return 0;
	}
	
	public static double EndShot(bool goal, int pickupScore)
	{
		double retVal = (goal)? mCurrentShotScore : 0;

        mSessionResult.mShots[mCurrentShot].mGoal = goal;
        if (goal)
        {
            mSessionResult.mShots[mCurrentShot].mPickupScore = pickupScore;
            // With shot score 10000 and power 0.5: bar 5000, total 15000; a form bonus of 1 then
            // adds 15000 × 0.075 = 1125, giving 16125.
            mSessionResult.mShots[mCurrentShot].mBarScore = retVal * mPowerBar;
            retVal += mSessionResult.mShots[mCurrentShot].mBarScore;

            mSessionResult.mShots[mCurrentShot].mFormScore = retVal * BonusData.FormBonus * MAX_ACTIVITY_BONUS;
            retVal += mSessionResult.mShots[mCurrentShot].mFormScore;

            mSessionResult.mShots[mCurrentShot].mScore = retVal;
            mScore += retVal;
        }

		// A missed shot outside practice keeps the same index, so its retry reuses the slot.
		if (goal || GameController.IsPractice)
		{
			mCurrentShot++;
		}
		
		return retVal;
	}
	
    public static void EndSession ()
	{
	}

	
}
