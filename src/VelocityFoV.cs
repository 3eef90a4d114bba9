/*
 * Widens the camera's field of view as the ball's velocity ratio rises above mVelocityRatio,
 * easing the change so it slows near the target.
 */
using UnityEngine;

public class VelocityFoV : MonoBehaviour 
{
	public float mVelocityRatio = 0.9f;
	public float mVelocityFoV = 80.0f;
	public float mChangeSpeed = 1.0f;
	public float mEaseInDistance = 5.0f;
	public float mEaseInRatio = 0.6f;
	
	private Camera mCam;
	private float mBaseFoV;
	private float mFoV;
	private float mTotal;
	private float target;
	private float distance;
	private float velocity;

	private void Awake() 
	{
		this.mCam = this.camera;
		this.mBaseFoV = this.mCam.fieldOfView;
		this.mFoV = this.mBaseFoV;
		// For example, a threshold of 0.9 gives a span of 0.1, so a ratio of 0.95 reaches halfway
		// to mVelocityFoV; Lerp clamps, so ratios below the threshold give the base FoV.
		this.mTotal = (1 - this.mVelocityRatio);
		// The cap keeps the step speed at 5% or more of mChangeSpeed, so the FoV always reaches
		// its target.
		if (this.mEaseInRatio >= 0.95f)
			this.mEaseInRatio = 0.95f;
	}

	private void Update() 
	{
		this.target = Mathf.Lerp(this.mBaseFoV, this.mVelocityFoV, (BallMovement.VelocityRatio - this.mVelocityRatio) / this.mTotal);
		this.distance = Mathf.Abs(this.mFoV - this.target);
		// Full speed applies once the distance is at least mEaseInDistance; below that it falls
		// linearly to 1 − mEaseInRatio.
		this.velocity = Mathf.Min(this.mEaseInDistance, this.distance) / this.mEaseInDistance;
		this.velocity = (1.0f - this.mEaseInRatio) + (this.velocity * this.mEaseInRatio); // Ease in/out
		this.velocity *= Time.deltaTime * this.mChangeSpeed;
		this.mFoV = Mathf.MoveTowards(this.mFoV, this.target, this.velocity);
		this.mCam.fieldOfView = this.mFoV;
	}
}
