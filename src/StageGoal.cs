/*
 * When the ball reaches the goal's Z, decides win or loss by whether the ball's X and Y lie within
 * the collider's bounds, then plays the matching sounds, camera shake and ball reaction.
 */
using UnityEngine;

public class StageGoal: StageObject
{
    public SoundEffect mSFXGoal;
    public SoundEffect mSFXCrowdCheer;
    public SoundEffect mSFXCrowdMiss;
    public float mShakeForce;
    public float mShakeTime;
    public GoalHole mHole;
    public float mRequiredVelocityToSmash = 0.9f;

    public override bool Check(BallMovement ball)
    {
        if (ball.Position.z < Z)
        {
            return false;
        }
        var delta = collider.ClosestPointOnBounds(ball.Position) - ball.Position;
        // Only X and Y count, because the ball may already be past the goal plane; a gap under
        // 0.01 counts as inside.
        delta.z = 0;
		if (Vector3.Magnitude(delta) < 0.01f) 
		{
            if (mSFXGoal != null)
                mSFXGoal.Play(1f);
            if (mSFXCrowdCheer != null)
                mSFXCrowdCheer.Play();
            GameController.SetState(GameState.Won);
            CameraController.Shake(mShakeForce, mShakeTime);
            BallMovement.Drop(3f);
        }
        else
        {
            if (mSFXCrowdMiss != null)
                mSFXCrowdMiss.Play(0.6f);
            GameController.SetState(GameState.Lost);
            BallMovement.Miss();
		}
		// Returns true either way, so Stage moves past the goal after one decision.
		return true;
	}

}
