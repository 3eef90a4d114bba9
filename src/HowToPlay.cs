/*
 * Cycles tutorial prefabs across the screen: each one slides from mRight to mCenter along
 * mInMovement, waits mWaitTime seconds, then slides to mLeft along mOutMovement before the next
 * one comes in. SetState(true) resets the cycle and activates the object so Update runs. Done and
 * HideForever move the game to Waiting in practice and to Intro otherwise. HideForever also stores
 * the PlayerPrefs flag that ShouldHide reads.
 */
using UnityEngine;

public class HowToPlay : MonoBehaviour
{
    private enum HowToPlayState
    {
        BringIn,
        Wait,
        BringOut
    }

    public static bool ShouldHide
    {
        get { return PlayerPrefs.GetInt("HideTutorialAtStart", 0) == 1; }
        set { PlayerPrefs.SetInt("HideTutorialAtStart", value ? 1 : 0); }
    }

    /// <summary>
    /// Transform placed where the image will rest when onscreen
    /// </summary>
    public Transform mCenter;
	public Transform mRight;
    public Transform mLeft;

    /// <summary>
    /// Transform placed to write how to play pic
    /// </summary>
    public Transform mPic;

    /// <summary>
    /// Determines how it changes to activated state
    /// </summary>
    public AnimationCurve mInMovement = null;
    /// <summary>
    /// Determines how it changes to deactivated state
    /// </summary>
    public AnimationCurve mOutMovement = null;

    public float mWaitTime = 2f;
    
    public GameObject[] mPrefabs = null;
    private int mCurrentPrefab = -1;

    private GameObject mGO;
    private HowToPlayState mState;
    private float mTimer;

    private void Awake()
    {
        mGO = gameObject;

        // Starts inactive, so Update does nothing until SetState(true).
        mGO.SetActive(false);
    }

    private void Update()
    {
        mTimer += Time.deltaTime;
        switch (mState)
        {
            case HowToPlayState.BringIn:
                {
                    // The curve is sampled at seconds since the state began; the move ends only
                    // when the curve reaches 1, so a curve that stays below 1 never leaves this
                    // state.
                    float evaluation = mInMovement.Evaluate(mTimer);

                    mPrefabs[mCurrentPrefab].transform.position =
                        Vector3.Lerp(mRight.position, mCenter.position, evaluation);

                    if (evaluation >= 1f)
                    {
                        SetState(HowToPlayState.Wait);
                    }
                }
                break;
            case HowToPlayState.Wait:
                if (mTimer >= mWaitTime)
                {
                    SetState(HowToPlayState.BringOut);
                }
                break;
            case HowToPlayState.BringOut:
                {
                    float evaluation = mOutMovement.Evaluate(mTimer);

                    mPrefabs[mCurrentPrefab].transform.position =
                        Vector3.Lerp(mCenter.position, mLeft.position, evaluation);

                    if (evaluation >= 1f)
                    {
                        SetState(HowToPlayState.BringIn);
                    }
                }
                break;
        }
    }

    public void SetState(bool state)
    {
        if (state)
        {
            // -1 so that the NextPrefab call in the BringIn transition lands on 0.
            mCurrentPrefab = -1;
            SetState(HowToPlayState.BringIn);
            mPic.position = mRight.position;
            foreach (var prefab in mPrefabs)
            {
                prefab.transform.position = mRight.position;
            }
        }

        // false only hides the object; the current prefab and timer are kept until the next true
        // resets them.
        mGO.SetActive(state);
    }

    private void SetState(HowToPlayState state)
    {
        mState = state;
        // Every state change restarts the timer, so each curve and the wait are timed from zero.
        mTimer = 0;

        if (state == HowToPlayState.BringIn)
        {
            NextPrefab();
        }
    }

    private void NextPrefab()
    {
        mCurrentPrefab++;
        // Wraps around: with 3 prefabs the order is 0, 1, 2, 0.
        mCurrentPrefab %= mPrefabs.Length;
    }

    public void Done()
    {
        if (GameController.IsPractice)
        {
            GameController.SetState(GameState.Waiting);
        }
        else
        {
            GameController.SetState(GameState.Intro);
        }
    }

    public void HideForever()
    {
        if (GameController.IsPractice)
        {
            GameController.SetState(GameState.Waiting);
        }
        else
        {
            GameController.SetState(GameState.Intro);
        }
        ShouldHide = true;
    }
}
