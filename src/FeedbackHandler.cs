/*
 * Routes launch and goal feedback to text, animations, crowd cheer, particles and the player
 * portrait through a single instance. Each static method forwards to an L-prefixed instance method
 * via `Instance`, which is set in `Awake`. A feedback index chooses the text and the animated
 * entry, and it also sets the portrait mood: sad at 2 or below, happy above 4, and unchanged at 3
 * and 4. After launch feedback and missed taps, the crowd cheer is re-evaluated from the ball's
 * velocity ratio. `Reset` returns early when no instance exists, whereas the other statics
 * dereference `Instance` directly.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AnimatedFeedback
{
    public string mName;
    public AnimatedObject mAnimatedObject;

    public void Play()
    {
        if (this.mAnimatedObject != null)
        {
            this.mAnimatedObject.PlayAnimation();
        }
    }
}

/** Handles all of the launcher feedback. */
public class FeedbackHandler : MonoBehaviour
{
    public FeedbackTextHandler mTextFeedback;
    public CrowdCheer mCrowdCheerFeedback;
    public AnimatedFeedback [] mAnimatedFeedback;
    public AnimatedFeedback mMissedTapFeedback;

    public Color [] mFeedbackColors;

    public Transform mPortraitAnchor;

    public PlayerPortrait mPlayerPortrait;

    public AnimatedObject mGoalText;


    public ParticleSystem mCrowdPhotos;
    public ParticleSystem mConfetti;

    private static GameObject mGO;
    private static FeedbackHandler Instance;
    public float mPortraitTime = 1f;

    public static PlayerPortrait Portrait
    {
        get
        {
            return Instance.mPlayerPortrait;
        }
    }

    private void Awake()
    {
        Instance = this;
        mGO = gameObject;

        if (GameController.IsPractice)
        {
            // In practice mode, the portrait anchor is hidden.
            mPortraitAnchor.gameObject.SetActive(false);
        }
    }

    public static void SetActive(bool state)
    {
        // Does nothing until some instance has run `Awake`.
        if (mGO != null)
            mGO.SetActive(state);
    }

    public static void InstantiatePortrait()
    {
        if (Portrait != null)
        {
            return;
        }

        ICPlayer player = ICPlayerManager.GetCurrentUsedPlayer();
        if (player == null)
        {
            return;
        }
    }

    public static void ChangePortrait(PortraitState state)
    {
        // Uses the inspector's default transition time.
        Portrait.SetState(state, Instance.mPortraitTime);
    }

    public static void ChangePortrait(PortraitState state, float time)
    {
        Portrait.SetState(state, time);
    }

    public static void Launch(float launch)
    {
        Instance.LLaunch(launch);
    }

    public static void GiveFeedback(int feedbackIndex)
    {
        Instance.LGiveFeedback(feedbackIndex);
    }

    public static void Goal(float GoalTextDelay)
    {
        Instance.LGoal(GoalTextDelay);
    }

    public static void Miss()
    {
        Instance.LMiss();
    }

    public static void MissedTapFeedback()
    {
        Instance.LMissedTapFeedback();
    }

    private void LLaunch(float launch)
    {
        if (this.mCrowdCheerFeedback != null)
        {
            this.mCrowdCheerFeedback.SetCheerValue(BallMovement.VelocityRatio);
        }
    }

    private void LGiveFeedback(int feedbackIndex)
    {
        if (this.mTextFeedback != null)
        {
            mTextFeedback.GiveFeedback(feedbackIndex);
        }

        // An out-of-range index skips the animation here, while the text handler logs an error for
        // the same index.
        if (this.mAnimatedFeedback != null && feedbackIndex >= 0 && feedbackIndex < this.mAnimatedFeedback.Length)
        {
            this.mAnimatedFeedback[feedbackIndex].Play();
        }

        if (this.mCrowdCheerFeedback != null)
        {
            this.mCrowdCheerFeedback.SetCheerValue(BallMovement.VelocityRatio);
        }

        // Example: index 2 makes the portrait sad, index 5 makes it happy, and indices 3 and 4
        // leave it as it is.
        if (feedbackIndex <= 2)
        {
            ChangePortrait(PortraitState.sad);
        }
        else if (feedbackIndex > 4)
        {
            ChangePortrait(PortraitState.happy);
        }
    }

    private void LGoal(float GoalTextDelay)
    {
        if (this.mCrowdCheerFeedback != null)
        {
            this.mCrowdCheerFeedback.Goal();
        }

        // `Invoke` finds the method by its string name, so renaming `LaunchGoalText` means it is
        // no longer called.
        Invoke("LaunchGoalText", GoalTextDelay);
    }

    void LaunchGoalText()
    {
        this.mGoalText.PlayAnimation();
    }

    private void LMiss()
    {
        if (this.mCrowdCheerFeedback != null)
        {
            this.mCrowdCheerFeedback.Miss();
        }
    }

    private void LMissedTapFeedback()
    {
        if (mMissedTapFeedback != null)
        {
            this.mMissedTapFeedback.Play();
        }

        if (this.mCrowdCheerFeedback != null)
        {
            this.mCrowdCheerFeedback.SetCheerValue(BallMovement.VelocityRatio);
        }

        ChangePortrait(PortraitState.sad);
    }

    public static Color GetFeedbackColor(int feedbackIndex)
    {
        // There is no bounds check; the index must lie within `mFeedbackColors`.
        return Instance.mFeedbackColors[feedbackIndex];
    }

    public static void LaunchCrowdPhotos()
    {
        Instance.mCrowdPhotos.Play();
    }

    public static void LaunchConfetti()
    {
        Instance.mConfetti.Play();
    }

    public static void Reset()
    {
        if (Instance == null)
        {
            return;
        }

        SupporterTicker.ResetTicker();
        Instance.mGoalText.SetActive(false);
        Instance.mCrowdPhotos.Stop();
        Instance.mConfetti.Stop();

        if (Instance.mCrowdCheerFeedback != null)
        {
            // The cheer fades out rather than cutting off.
            Instance.mCrowdCheerFeedback.FadeOutCheer();
        }

        if (Portrait != null)
        {
            Portrait.SetNormal();
        }
    }
}
