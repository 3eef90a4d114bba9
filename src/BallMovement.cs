/*
 * Moves and spins the ball along +z through its transform while the rigidbody is kinematic. Each
 * frame it maps the normalized launch power `mVelocity` (0..1) through the current
 * `StageTemplate`'s min and max velocity, and it steers on x from smoothed input. One instance is
 * reached statically through `Instance`, so `Awake` must run before any static accessor, and
 * `Launch` must supply the template before `Update`, `Control`, `Drop` or `Miss` read it. `Reset`
 * repositions the ball and makes it kinematic. `Drop` and `Miss` set `mDropped` and hand the ball
 * to physics, after which `Update` stops moving it. Spin targets come from `SetNextTarget` and are
 * scored by tap timing or by being passed.
 */
using UnityEngine;
using System;

/** Handles the rotation and position of the game ball. */
public class BallMovement : MonoBehaviour
{
    /// <summary>
    /// Evaluated at the current speed divided by the template's max speed; scales sideways movement
    /// in `Update` and `LMiss`.
    /// </summary>
    public AnimationCurve mWeirdSideVelocity;
    private StageTemplate mCurrentTemplate;
    private Transform mTrans;

    public float mBaseForwardRotation = 30f;
    public float mBaseYAxis = 15f;

    private Vector3 mStartPosition;
    /// <summary>
    /// Normalized power: `Launch` and `LoseVelocity` clamp it to 0..1, while `SetVelocity` stores
    /// its argument as given.
    /// </summary>
    private float mVelocity;
    private Vector3 mInput;
    private Vector3 mRotation;
    private float mPrevRot;
    private bool mDropped;
    private float mGFXAngle;
    private bool mTapped;
    private StageTarget mNextTarget;
    private float mPrevTargetZ;
    private static BallMovement Instance;
    private Rigidbody mRigidbody;
    private Vector3 mVelocityUpdate = Vector3.zero;

    public static event Action VelocityChangedEvent;
    public Vector3 Position
    {
        get
        {
            return this.mTrans.position;
        }
    }
    public static float XPos { get; private set; }
    public static float ZPos { get; private set; }

    public const float X_CONSTRAINT = 116f;
    private const float SPIN_MAX_DISTANCE = 3f;
    private const float SPIN_MAX_DISTANCE_X2 = 6f;
    private const float SPIN_MARKER_SHRINK_DISTANCE = 15f;
    
    public static float Radius { get; private set; }
    public static float VelocityRatio
    {
        get
        {
            // Reads 0 as soon as the ball is dropped or has missed, even before `Update` zeroes
            // `mVelocity`.
            return Instance.mDropped ? 0f : Instance.mVelocity;
        }
    }
    public static float Velocity
    {
        get
        {
            return Instance.mVelocity;
        }
    }
    public static Transform Trans
    {
        get
        {
            return Instance.mTrans;
        }
    }

    private void Awake()
    {
        // The most recent `Awake` wins; every static member reads through this reference.
        Instance = this;
        this.mTrans = this.transform;
        this.mStartPosition = this.mTrans.position;
        XPos = 0f;
        // Read from the `SphereCollider`; `LMiss` uses it to derive the spin rate.
        Radius = this.GetComponent<SphereCollider>().radius;
        this.mRigidbody = GetComponent<Rigidbody>();
    }

    public void Launch(float power, StageTemplate currentTemplate)
    {
        this.mCurrentTemplate = currentTemplate;
        mVelocity = Mathf.Clamp01 (power);

        Speedometer.SetPower(this.mVelocity);
    }

    public void Reset(float xPos)
    {
		this.mStartPosition.x = xPos;
		this.mTrans.position = this.mStartPosition;
        // The yaw baseline holds only until the first moving frame, when `Update` overwrites y
        // with the steering angle.
        this.mRotation = Vector3.up * this.mBaseYAxis;
        this.mTrans.eulerAngles = this.mRotation;
        this.mInput = Vector3.zero;
        this.mVelocity = 0f;
        this.mDropped = false;
        // Kinematic, so the transform writes in `Update` are not fought by the physics simulation.
        mRigidbody.isKinematic = true;

    }

    public void Control(Vector3 input)
    {
        // Moves x toward the requested value at `mSideAcceleration` per second, scaled by
        // `mStraighteningCoefficient` when the request is 0. Example: an acceleration of 4 at a
        // delta time of 0.02 gives a step of 0.08, so going from 0 to 1 takes about 13 frames.
        input.x = Mathf.MoveTowards(this.mInput.x, input.x, ((input.x == 0f) ? this.mCurrentTemplate.mStraighteningCoefficient : 1f) * this.mCurrentTemplate.mSideAcceleration * Time.deltaTime);
        input.z = 0f;
        this.mInput = input;
    }

    public void Tap()
    {
        // Latched here and consumed by the next `Update` while playing.
        this.mTapped = true;
    }

    public static void SetNextTarget(StageTarget next)
    {
        Instance.mNextTarget = next;
        Instance.mPrevTargetZ = next.Z;
        next.MarkAsNext();
    }

    private void Update ()
	{
        // While idle or dropped, the speed is held at 0, so the `Velocity` readers also see 0.
        if (! GameController.Playing || this.mDropped)
        {
            this.mVelocity = 0f;
            return;
        }

        if (this.mTapped)
        {
            this.mTapped = false;
            if (this.mNextTarget != null)
            {
                // Spin score falls linearly with distance from the target: 0 units gives 1, 1.5
                // units gives 1 - 1.5/3 = 0.5, and 3 or more gives 0. A tap with no target only
                // clears the flag.
                float dist = this.mTrans.position.z - mNextTarget.Z;
                dist = Mathf.Min(Mathf.Abs(dist), SPIN_MAX_DISTANCE);
                dist = 1f - dist / SPIN_MAX_DISTANCE;
                dist = Mathf.Clamp01(dist);

                ScoreHandler.RegisterSpin(dist, false);
                this.mNextTarget = null;
            }
        }
        else if (this.mNextTarget != null)
        {
            // Passing more than 3 units beyond the target without a tap registers a missed spin
            // and hides the marker.
            if (this.mTrans.position.z > this.mNextTarget.Z + SPIN_MAX_DISTANCE)
            {
                ScoreHandler.RegisterSpin(0d, true);
                this.mNextTarget.Hide();
                this.mNextTarget = null;
            }
        }

        if (this.mNextTarget != null)
        {
            // The ratio rises from 0 at 15 units before the target to 1 at the target; for
            // example, 5 units away gives (15-5)/15 ≈ 0.67. It is capped at 1, and it is negative
            // when the target is farther than 15 units.
            float distance = this.mNextTarget.Z - Position.z;
            distance = SPIN_MARKER_SHRINK_DISTANCE -  distance;
            distance = Mathf.Min(1f, distance / SPIN_MARKER_SHRINK_DISTANCE);
            this.mNextTarget.SetDistanceRatio(distance);
        }

        // This stays true every frame until `SetNextTarget` moves `mPrevTargetZ` forward.
        if (this.mTrans.position.z > this.mPrevTargetZ + SPIN_MAX_DISTANCE_X2)
        {
            GameController.LocateNextTarget();
        }

        // Converts the normalized power into a world speed between the template's minimum and
        // maximum.
        float velocity = Mathf.Lerp(this.mCurrentTemplate.mMinVelocity, this.mCurrentTemplate.mMaxVelocity, this.mVelocity);
        // The sideways step is the product of input x, speed, the template multiplier and the
        // curve value; z is replaced next by the forward step.
        this.mVelocityUpdate = this.mInput * velocity * this.mCurrentTemplate.mSideVelocityMultiplier * this.mWeirdSideVelocity.Evaluate(velocity / this.mCurrentTemplate.mMaxVelocity) * Time.deltaTime;
        this.mVelocityUpdate.z = velocity * Time.deltaTime;
        Vector3 pos = this.mTrans.position;
        pos += this.mVelocityUpdate;
        // Keeps the ball within ±116 units on x.
        pos.x = Mathf.Clamp(pos.x, -X_CONSTRAINT, X_CONSTRAINT);
        this.mTrans.position = pos;

        // Forward roll accumulates in proportion to the distance moved this frame, and at a ratio
        // of 1 it turns twice as fast as at 0.
        this.mRotation.x += this.mBaseForwardRotation * (1f + VelocityRatio) * ( this.mVelocityUpdate.z * 2f);
        // Yaw follows steering, reaching ±30 degrees at full input.
        this.mRotation.y = this.mInput.x * 30f;
        this.mTrans.eulerAngles = this.mRotation;

        // Published statically so other scripts can read the ball's position without a reference.
        XPos = this.mTrans.position.x;
        ZPos = this.mTrans.position.z;
    }

    private void Lose()
    {
        GameController.SetState(GameState.Lost);
    }

    /// <summary>
    /// Only this setter raises `VelocityChangedEvent`; `LoseVelocity` changes the speed silently.
    /// </summary>
    public static void SetVelocity(float velocity)
    {
        Instance.mVelocity = velocity;
        if (VelocityChangedEvent != null)
            VelocityChangedEvent();
    }

    public static void LoseVelocity(float loss)
    {
        Instance.mVelocity = Mathf.Clamp01(Instance.mVelocity - loss);
    }

    public static void Drop(float velocityMultiplier)
    {
        // Converts the normalized power to world speed before scaling it by the multiplier.
        Instance.LDrop(Mathf.Lerp(Instance.mCurrentTemplate.mMinVelocity, Instance.mCurrentTemplate.mMaxVelocity, Instance.mVelocity) * velocityMultiplier);
    }

    private void LDrop(float velocity)
    {
        this.mDropped = true;
        mRigidbody.isKinematic = false;
        // Both velocities are zeroed before the forward push, so a drop travels straight ahead
        // with no sideways drift or spin.
        mRigidbody.velocity = Vector3.zero;
        mRigidbody.angularVelocity = Vector3.zero;
        mRigidbody.velocity = Vector3.forward * velocity;
    }

    public static void Miss()
    {
        Instance.LMiss();
    }

    private void LMiss()
    {
        this.mDropped = true;
        mRigidbody.isKinematic = false;

        float vel = Mathf.Lerp(this.mCurrentTemplate.mMinVelocity, this.mCurrentTemplate.mMaxVelocity, this.mVelocity);
        // The same formula as the per-frame step in `Update`, but without the delta time, so the
        // rigidbody receives a per-second velocity.
        this.mVelocityUpdate = this.mInput * vel * this.mCurrentTemplate.mSideVelocityMultiplier * this.mWeirdSideVelocity.Evaluate(vel / this.mCurrentTemplate.mMaxVelocity);
        this.mVelocityUpdate.z = vel;
        mRigidbody.velocity = this.mVelocityUpdate;
        float circumference = Radius * Mathf.PI * 2f;
        // Example: a speed of 10 with radius 0.5 gives a circumference of π and a rate of 10/π·π =
        // 10. The max angular velocity is raised to twice that so the rigidbody's cap does not
        // clip it.
        float anglesPerSec = vel / circumference * Mathf.PI;
        mRigidbody.maxAngularVelocity = anglesPerSec * 2f;
        mRigidbody.angularVelocity = this.mTrans.right * anglesPerSec;
    }
}
