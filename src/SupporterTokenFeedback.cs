/*
 * Flies one token from a start point to the ticker target. Launch shows it and gives it a random
 * direction, spin and scale, plus a start velocity that decays while the token also homes in on
 * the target at a constant speed. On arrival it pulses SupporterTicker, plays the collect sound
 * and hides. SetState switches the renderers, the GameObject and the particle emission together.
 */
using UnityEngine;

public class SupporterTokenFeedback : MonoBehaviour 
{
	public bool IsActive
	{
		get{ return this.mGO.activeSelf; }
	}

	public Vector3 mStartPoint = Vector3.up * 4.0f;
	public Vector3 mTarget = Vector3.up * 4.75f + Vector3.left * 7.0f;
	
	public float mDecelleration = 15.0f;
	public float mStartVelocity = 20.0f;
	public float mToTargetVelocity = 12.0f;
	public float mTargetDistance = 0.5f;
	
	public float mMinAngle = -5.0f;
	public float mMaxAngle = -20.0f;
	public float mMinScale = 0.7f;
	public float mMaxScale = 1.1f;
	
	public float mMinRotation = 720.0f;
	public float mMaxRotation = 1440.0f;
	
	public SoundEffect mDispatchSFX;
	public SoundEffect mCollectSFX;
	
	private Transform mTrans;
	private Renderer[] mRenderers;
	private ParticleSystem mParticles;
	private GameObject mGO;
	
	private float mVelocity;
	private float mRotationVelocity;
	private Vector3 mDirection;
	private Vector3 mOriginalScale;
	private bool mActive;
	
	private static bool mNextDirection = true;
	
	private void Awake() 
	{
		this.mTrans = this.transform;
		this.mRenderers = this.transform.GetComponentsInChildren<Renderer>();
		this.mParticles = this.transform.GetComponentInChildren<ParticleSystem>();
		this.mGO = this.gameObject;
		
		this.mOriginalScale = this.mTrans.localScale;
		SetState(false);
	}
	
	public void Launch()
	{
		SetState(true);
		this.mVelocity = this.mStartVelocity;
		this.mTrans.localPosition = this.mStartPoint;
		// The direction is +X rotated about Z by an angle between the two limits; negative angles
		// tilt it downward.
		this.mDirection = Quaternion.Euler(0.0f, 0.0f, UnityEngine.Random.Range(this.mMinAngle, this.mMaxAngle)) * Vector3.right;
		mNextDirection = !mNextDirection;
		this.mRotationVelocity = UnityEngine.Random.Range(this.mMinRotation, this.mMaxRotation) * (UnityEngine.Random.value < 0.5f ? -1 : 1);
		// Scales from the stored original, so repeated launches do not compound.
		this.mTrans.localScale = this.mOriginalScale * UnityEngine.Random.Range(this.mMinScale, this.mMaxScale);
		this.mActive = true;
	}
	
	public void Launch(Vector3 from)
	{
		Launch();
		// Overrides the local start point that Launch set with a world position.
		this.mTrans.position = from;
	}

	private void Update() 
	{
		if (!this.mActive)
			return;
		
		// Burst phase: the token moves along mDirection until the velocity decays past zero.
		if (this.mVelocity > 0.0f)
		{
			this.mVelocity -= Time.deltaTime * this.mDecelleration;
			this.mTrans.position += this.mDirection * this.mVelocity * Time.deltaTime;
		}
		
		// Homing runs every frame alongside the burst, in local space at mToTargetVelocity.
		this.mTrans.localPosition = Vector3.MoveTowards(this.mTrans.localPosition, this.mTarget, this.mToTargetVelocity * Time.deltaTime);
		// Compares the squared distance, so a value of 0.5 means arrival within about 0.71 units.
		if (Vector3.SqrMagnitude(this.mTrans.localPosition - this.mTarget) <= this.mTargetDistance)
		{
			SupporterTicker.Pulse();
			if (this.mCollectSFX != null)
				this.mCollectSFX.Play();
			SetState(false);
		}
		
		this.mTrans.eulerAngles += Vector3.up * this.mRotationVelocity * Time.deltaTime;
	}
	
	private void SetState(bool state)
	{
		// mActive gates Update, so a hidden token stops moving and cannot pulse again.
		this.mActive = state;
		for(int i = 0; i < this.mRenderers.Length; i++)
			this.mRenderers[i].enabled = state;
		this.mGO.SetActive(state);
		if (this.mParticles != null)
			this.mParticles.enableEmission = state;
	}
}
