/*
 * Drives a needle from a static power value set by other code. Each frame the shown ratio
 * smooth-damps toward the power, while a jitter value sweeps 0→1→0, faster and wider as the ratio
 * rises. Awake and Reset both zero the power.
 */
using UnityEngine;

public class Speedometer : MonoBehaviour 
{	
	private const float MAX_ANGLE = 85.0f;
	/// <summary>
	/// The needle angle is −170 × (ratio − 0.5): ratio 0 gives +85°, ratio 0.5 gives 0° and ratio 1
	/// gives −85° about Z.
	/// </summary>
	private const float NEGATIVE_DOUBLE_MAX_ANGLE = -(MAX_ANGLE * 2.0f);
	
	public Transform mNeedle;
	
	public float mSmoothTime = 0.05f;
	public float mMinJitterRange = 0.001f;
	public float mMaxJitterRange = 0.01f;
	public float mMinJitterSpeed = 3.0f;
	public float mMaxJitterSpeed = 10.0f;
	
	private static float mPower = 0;
	private float mCurrentRatio;
	private float mCurrentJitter;
	
	private float mSmoothVelocity;

	private void Awake() 
	{
		mPower = 0.0f;
		this.mCurrentRatio = 0.0f;
		SetAngle();
	}

	private void Update() 
	{
		this.mCurrentRatio = Mathf.SmoothDamp(this.mCurrentRatio, Speedometer.mPower, ref this.mSmoothVelocity, this.mSmoothTime);
		this.mCurrentJitter += Time.deltaTime * Mathf.Lerp(this.mMinJitterSpeed, this.mMaxJitterSpeed, this.mCurrentRatio);
		// Flipping the signs of both speeds at either end makes the jitter ping-pong, and the
		// clamp pulls back any overshoot past 0 or 1.
		if ((this.mCurrentJitter >= 1.0f && this.mMinJitterSpeed > 0.0f) || (this.mCurrentJitter <= 0.0f && this.mMaxJitterSpeed < 0.0f))
		{
			this.mMinJitterSpeed = -this.mMinJitterSpeed;
			this.mMaxJitterSpeed = -this.mMaxJitterSpeed;
			this.mCurrentJitter = Mathf.Clamp01(this.mCurrentJitter);
		}
		
		SetAngle();
	}

	public static void SetPower(float power)
	{
		mPower = power;
	}
	
	private void SetAngle()
	{
		// The jitter adds up to Lerp(min, max, ratio) to the ratio; at ratio 1 and jitter 1 that
		// is 0.01, which adds another −1.7°.
		this.mNeedle.localEulerAngles = Vector3.forward * NEGATIVE_DOUBLE_MAX_ANGLE * (this.mCurrentRatio - 0.5f + Mathf.Lerp(this.mMinJitterRange, this.mMaxJitterRange, this.mCurrentRatio) * this.mCurrentJitter);
	}

	public static void Reset()
	{
		mPower = 0;
	}
}
