/*
 * Places the camera each frame at a fixed offset from the ball, or eases it toward a frozen point
 * once stopped, and adds a decaying random shake on top. Static state lets Stop, Reset and Shake
 * be called without a reference and act on the most recently started instance. LateUpdate keeps
 * the unshaken position in mOriginalPosition so each frame's shake is undone before the next one
 * is applied.
 */
using UnityEngine;

public class CameraController : MonoBehaviour 
{
    private const float STOPPED_Z_POSITION = 305f;
    private const float STOPPED_MOVE_SPEED = 10f;

    static CameraController Instance;
    Transform mTarget;
    public Vector3 mHardOffset = new Vector3(0f, 1f, -4f);
    public Vector3 mHardTilt = new Vector3();

    public AnimationCurve mStopMoveCurve;

	Transform mTrans;

    //ShakeCamera variables
    static float mShakeForce = 0f;
    static float mShakeTime = 0f;
    static float mStartShakeTime = 1f;

    //Stop Camera variables
    static bool mStopped = false;
    static Vector3 mStoppedTargetPosition;
    float mStopCurveTimer;
    Vector3 mInitialStopPosition;

    Vector3 mOriginalPosition;

    // Use this for initialization
    void Start()
    {
	    Instance = this;
        mStopped = false;
		mTrans = transform;
        mTarget = BallMovement.Trans;
		mOriginalPosition = mTrans.position;
    }

    void LateUpdate()
    {
		// Removes last frame's shake offset before computing the new base position.
		mTrans.position = mOriginalPosition;
        if (!mStopped)
        {
            mTrans.position = mTarget.position + mHardOffset;
            mTrans.rotation = Quaternion.Euler(mHardTilt);
        }
        else
        {
            mStopCurveTimer += Time.deltaTime;
            // The curve is sampled with seconds elapsed since Stop, so its time axis is in
            // seconds.
            mTrans.position = Vector3.Lerp(mInitialStopPosition, mStoppedTargetPosition, mStopMoveCurve.Evaluate(mStopCurveTimer));
        }

		mOriginalPosition = mTrans.position;

        if (mShakeTime > 0f)
        {
            mShakeTime -= Time.deltaTime;
            // Amplitude falls linearly with remaining time: force 2 over 1 s gives amplitude 1
            // after 0.5 s.
            Vector2 shake = Random.insideUnitCircle * mShakeForce * (mShakeTime / mStartShakeTime);
			mTrans.position = mOriginalPosition + (mTrans.right * shake.x) + (mTrans.up * shake.y);
        }
    }

    public static void Stop()
    {
        mStopped = true;
        mStoppedTargetPosition = Instance.mTrans.position;
        // Keeps the current x and y but moves to a fixed depth.
        mStoppedTargetPosition.z = STOPPED_Z_POSITION;
        Instance.mStopCurveTimer = 0f;
        Instance.mInitialStopPosition = Instance.mTrans.position;
    }

    public static void Reset()
    {
        mStopped = false;
    }

    public static void Shake(float force, float time)
    {
        // A new shake replaces the current one only if it is stronger than the current decayed
        // amplitude; with force 2 half-finished (amplitude 1), Shake(1.5, t) takes over but
        // Shake(0.8, t) is ignored.
        if (force > mShakeForce * (mShakeTime / mStartShakeTime))
        {
            mShakeForce = force;
            mShakeTime = time;
            mStartShakeTime = time;
        }
    }
}
