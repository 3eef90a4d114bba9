/*
 * Spins the trail object about world z at a rate interpolated between `mMinRotationVelocity` and
 * `mMaxRotationVelocity` by the ball's velocity ratio; with the defaults, a ratio of 0.5 gives 450
 * degrees per second.
 */
using UnityEngine;

public class BallTrailAura : MonoBehaviour
{
    public BallMovement mBall;

    private Transform mTrans;
    
    private Vector3 mRotation;

    public Vector3 mMinRotationVelocity = Vector3.forward * 180f;
    public Vector3 mMaxRotationVelocity = Vector3.forward * 720f;

    private void Awake ()
    {
        this.mTrans = transform;
        this.mRotation = Vector3.zero;
    }

    private void Update ()
    {
        this.mRotation += Vector3.Lerp(this.mMinRotationVelocity, this.mMaxRotationVelocity, BallMovement.VelocityRatio) * Time.deltaTime;
        this.mTrans.eulerAngles = this.mRotation;
    }
}
