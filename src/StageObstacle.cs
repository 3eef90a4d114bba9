/*
 * Runs one obstacle character. Initiate sets a sideways track beside the path, picks a start on it
 * and spawns a random enemy as a child. Once the ball is within reaction distance in Z, Update
 * eases it along the track toward the ball's X. Check tests whether the ball reached its Z inside
 * its bounds, and Smash then throws it off as a physics body. Initiate relies on mTrans from
 * Awake.
 */
using UnityEngine;

public class StageObstacle : StageObject 
{
	const string ENEMY_PREFIX = "Enemy";
	const string STATE_IDLE = "idle";
	const string STATE_RUNNING = "running";
	const string STATE_FLYING = "flying";
	
	public float mMaxVelocityLoss;
	public AnimationCurve mMoveCurve;
	public ParticleSystem mHitParticles;
    public SoundEffect mHitSFX;
    public SoundEffect mVoiceSFX;
    public SoundEffect mCrowdMissSFX;	
	public float mReactionDistance = 20f;
	public float mAcceleration = 4f, mMaxVelocity = 2f, mEaseInRange = 0.1f, mEaseInRatio = 0.6f;
    public string[] mObstacleTextureNames;
    public Material mSmashedMaterial;
	public int mAtlasCharacterCount;
	float mVelocity;
	
	public GameObject mDropShadow;
	public ParticleSystem mGrassR;
	public ParticleSystem mGrassL;
	
	Vector3 mClose, mFar;
	float mLerpPos;
	bool mSmashed, mIsRunning, mFlipLerp;
	
	void Start()
	{
		if (mEaseInRatio >= 0.95f)
			mEaseInRatio = 0.95f;
	}
	
	void SetBody()
	{
		
		aChar.SetBodyActive(STATE_IDLE);
		// Unhooks itself, so the idle body is set on the first draw-layer assignment only.
		aChar.DrawLayerAssigned -= SetBody;
	}
	
	AtlasCharacter aChar;
	public void Initiate( float minGap, float close, float far, float speedMultiplier, float reactionDistance  )
	{
		mTrans.position += new Vector3( 0, -1.75f, 0 );

		mClose = mTrans.position;
		mFar = mTrans.position;
		
		// close and far may arrive in either order; mClose always takes the smaller X and mFar the
		// larger.
		mClose.x = close < far ? close : far;
		mFar.x = close < far ? far : close;
		
		// When true, the start is drawn near 1, otherwise near 0. With minGap 0.2 that is 0.8 to 1
		// or 0 to 0.2, so when close is nearer the path, it starts at the end away from it.
		mFlipLerp = close < far;
		
		if (mFlipLerp)
		{
			mLerpPos = Random.Range( 1 - minGap, 1 );
		}
		else
		{
			mLerpPos = Random.Range( 0, minGap );
		}
		
		mTrans.position = Vector3.Lerp( mClose, mFar, mMoveCurve.Evaluate( mLerpPos ) );
		
		mAcceleration *= speedMultiplier * 2f;
		mMaxVelocity *= speedMultiplier;

		mReactionDistance = reactionDistance;
		
		// Integer Random.Range excludes the top, so indices run from 0 to mAtlasCharacterCount -
		// 1.
		Object enemyPrefab = Resources.Load(ENEMY_PREFIX + Random.Range(0, mAtlasCharacterCount).ToString());
		aChar = ((GameObject)Instantiate(enemyPrefab, mTrans.position, Quaternion.identity)).GetComponent<AtlasCharacter>();
		aChar.mTrans.parent = mTrans;
		// Mirrors the character when the track was given toward negative X.
		if (!mFlipLerp)
			aChar.SetScale(new Vector3(-aChar.mTrans.localScale.x, aChar.mTrans.localScale.y, aChar.mTrans.localScale.z));
		
		aChar.DrawLayerAssigned += SetBody;
		
	}
	
	
	public override bool Check (BallMovement ball)
	{
		if (ball.Position.z < Z)
		{
			return false;
		}
		
		// Returns true whether the ball hit or missed, so Stage moves on once the ball reaches
		// this Z.
		var delta = collider.ClosestPointOnBounds(ball.Position) - ball.Position;
		delta.z = 0;
		if (delta.magnitude < 0.01f) 
		{
            ScoreHandler.RegisterIntercept();
            if (mHitParticles != null)
            {
                mHitParticles.Play();
            }
			Smash();
		}	

		return true;
	}

	void Update()
	{

		if(mSmashed)
			return;
		
		// Stays idle while it is more than mReactionDistance ahead of the ball in Z.
		if (mTrans.position.z - BallMovement.Trans.position.z > mReactionDistance)
		{
			return;
		}
		
		if (!mIsRunning)
		{
			aChar.SetBodyActive(STATE_RUNNING);
			mIsRunning = true;
			
			if (!mFlipLerp)
				mGrassL.Play();
			else
				mGrassR.Play();
		}

		float localPos = mTrans.position.x;
		float ballPos = BallMovement.XPos;
		
		// Within 0.3 of the ball's X it brakes toward zero; otherwise it accelerates toward max
		// velocity in the ball's direction.
		if(Mathf.Abs(ballPos - localPos) < 0.3f)
		{
			mVelocity = Mathf.MoveTowards(mVelocity, 0f, mAcceleration * Time.deltaTime);
		}
		else
		{
			mVelocity = Mathf.MoveTowards(mVelocity, ballPos > localPos ? mMaxVelocity : -mMaxVelocity, mAcceleration * Time.deltaTime);
		}
		
		//Change from a "Range" to a "0-1"
		mLerpPos = Mathf.Clamp01( mLerpPos + mVelocity * Time.deltaTime );
		// Velocity moves the 0 to 1 track position directly, so a velocity of 2 crosses the whole
		// track in half a second whatever its width.
		mTrans.position = Vector3.Lerp( mClose, mFar, mMoveCurve.Evaluate( mLerpPos ) );
	}

	void Smash()
	{
		mDropShadow.SetActive(false);
		
		// Stops Update from moving it further.
		mSmashed = true;
		
		rigidbody.isKinematic = false;
		
		// Knocked away from the ball's side: a ball to its right sends it left.
		float xForce = BallMovement.XPos > mTrans.position.x ? -1f : 1f;
		
		// Forward speed grows with the ball's velocity. At Velocity 0.5, z is 25 × 4.5 = 112.5.
		rigidbody.velocity = new Vector3( xForce * Random.Range( 30f, 40f ), Random.Range( 5f, 15f ), 25 * ( 1.5f + BallMovement.Velocity * 6f ) );
		rigidbody.angularVelocity = Vector3.forward * Random.Range( 360f * 1.5f, 360f * 3f ) * ( Random.value < 0.5f ? -1 : 1);
		GetComponent<BoxCollider>().size += Vector3.right * 1.25f; // Increase trigger collider size for smashed enemies 

		aChar.SetBodyActive(STATE_FLYING);
		
		CameraController.Shake( 0.5f, 0.3f );
		FeedbackHandler.ChangePortrait( PortraitState.sad );
		
		if( mHitSFX != null )
            mHitSFX.Play();
		if( mVoiceSFX != null )
            mVoiceSFX.Play();
		if( mCrowdMissSFX != null )
            mCrowdMissSFX.Play( 0.5f );
	}
}
