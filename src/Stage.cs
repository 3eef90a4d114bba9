/*
 * Sorts a stage's StageObject children by Z. While the game plays, it runs their Check against the
 * ball in order each frame and moves past each one that reports true. FindNextTarget gives the
 * ball the first unused target from that point on. Initiate must run first, because it stores the
 * ball and builds the list.
 */
using System;
using UnityEngine;

public class Stage : MonoBehaviour
{
    public static float FirstTargetZ { get; private set; }

    private StageObject[] mObjects;
    private int mCurrentIndex;
    private BallMovement mBall;

    public void Initiate(BallMovement ball)
    {
        mBall = ball;
        // Stays 0 if the stage holds no target.
        FirstTargetZ = 0;
        StageSetup();
    }

    protected virtual void StageSetup()
    {
        mObjects = GetComponentsInChildren<StageObject>();
        Array.Sort(mObjects);
        mCurrentIndex = 0;
        for (int i = 0; i < mObjects.Length; i++)
        {
            var target = mObjects[i] as StageTarget;
            if (target != null)
            {
                FirstTargetZ = mObjects[i].Z;
                break;
            }
        }
    }

    void Update()
    {
        if (!GameController.Playing)
        {
            return;
        }
        // Loops so several objects passed in one frame all resolve; it stops at the first one that
        // returns false.
        while (mCurrentIndex < mObjects.Length && mObjects[mCurrentIndex].Check(mBall))
        {
            ++mCurrentIndex;
        }
    }

    public void FindNextTarget()
    {
        for (int i = mCurrentIndex; i < mObjects.Length; i++)
        {
            if (mObjects[i].IsTarget && !mObjects[i].IsUsed)
            {
                BallMovement.SetNextTarget(mObjects[i] as StageTarget);
                mObjects[i].IsUsed = true;
                break;
            }
        }
    }

    void Win()
    {
        GameController.SetState(GameState.Won);
    }
}
