/*
 * Runs one target the ball aims for. When the ball reaches its Z, Check passes it and a precision
 * ratio to ScoreHandler. MarkAsNext and SetDistanceRatio drive the spinning ring marker.
 * HitEffects plays weak, normal or perfect feedback from hit flags set from outside, then clears
 * them.
 */
using UnityEngine;

public class StageTarget : StageObject
{
	public Renderer mRenderer;
	public float mTargetRadius = 1.4f, mRingStartScale = 2f;
	public ParticleSystem mWeakHitParticles,mNormalHitParticles,mPerfectHitParticles;
	public SoundEffect mSFXHitWeak,mSFXHitNormal,mSFXHitPerfect,mSFXCrowdCheer;
	public Transform mSpinnMarker;
	public Rotator mRotator;
	public float mGFXScaleIncrease = 2f,mGFXScaleSpeed = 10f,mGFXMinRotation,mGFXMaxRotation = 200f;
	public Color mGFXStartColor, mGFXEndColor;
	
	
	float mGFXStartScale;
	
	public bool mNormalHit { get; set; }
	public bool mPerfectHit { get; set; }
	
	Material mSpinnMaterial;
	
	
	protected override void Awake()
	{
		base.Awake();
		IsTarget=true;
		// sharedMaterial is the asset itself, so colour changes reach every renderer using that
		// material.
		mSpinnMaterial = mSpinnMarker.renderer.sharedMaterial;
		// The clamped lerps give start scale and minimum spin, and alpha becomes (1 − 3.5) × 0.137
		// = −0.3425.
		SetDistanceRatio(-1);
		
		mSpinnMarker.gameObject.SetActive(false);
		
		
		mGFXStartScale = mTrans.localScale.x;
		// Stored in units of the starting scale: a start of 0.5 and an increase of 2 give 1.
		mGFXScaleIncrease *= mGFXStartScale;
		mPerfectHit = false;
	}
	


	public override bool Check (BallMovement ball)
	{
		if (ball.Position.z < Z)
		{
			return false;
		}
		
		ScoreHandler.RegisterCurrentTarget(this);
		ScoreHandler.RegisterPrecision(BallDistanceRatio());
		
		return true;
	}
	
	float BallDistanceRatio()
	{
		// Gives 1 at the centre, falling linearly to 0 at mTargetRadius and beyond. With radius
		// 1.4, a ball 0.7 off gives 0.5.
		return 1 - Mathf.Min(mTargetRadius, Mathf.Abs(BallMovement.XPos - mTrans.position.x)) / mTargetRadius;
	}
	
	public void MarkAsNext()
	{
		mSpinnMarker.gameObject.SetActive(true);
		mSpinnMarker.localScale = Vector3.one * mRingStartScale;
		SetDistanceRatio(-1);
	}
	
	
	public void SetParticlesColor(Color color)
	{
		mWeakHitParticles.startColor = color;
		mNormalHitParticles.startColor = color;
		mPerfectHitParticles.startColor = color;
	}
	
	public void SetDistanceRatio(float ratio)
	{
		// The ring shrinks from mRingStartScale at ratio 0 to 1 at ratio 1.
		mSpinnMarker.localScale = Vector3.one * Mathf.Lerp(mRingStartScale,1f,ratio);
		
		mRotator.SetRotationVelocity(Vector3.forward,Mathf.Lerp(mGFXMinRotation,mGFXMaxRotation,ratio));
		
		// Alpha rises with ratio: 0 gives 0.137, and 1 gives 4.5 × 0.137 ≈ 0.62.
		mGFXStartColor.a = (1f + ratio * 3.5f) * 0.137f;
		mGFXEndColor.a = (1f + ratio * 3.5f) * 0.137f;
		
		
		mSpinnMaterial.SetColor("_Color", Color.Lerp(mGFXStartColor,mGFXEndColor,ratio));
		
	}
	
	public void HitEffects()
	{
		Hide();
		// Weak plays only when neither flag is set; normal and perfect each follow their own flag,
		// so with both set, both play.
		if( mWeakHitParticles!=null)
			if( ! mPerfectHit && !mNormalHit )
			{
				mWeakHitParticles.Play();
				if( mSFXHitWeak!=null)
					mSFXHitWeak.Play();
                if (mSFXCrowdCheer != null)
                    mSFXCrowdCheer.Play(0.15f);
			}
		
		if( mNormalHitParticles!=null )
			if( mNormalHit )
			{
				mNormalHitParticles.Play();
				if( mSFXHitNormal!=null)
					mSFXHitNormal.Play();
                if (mSFXCrowdCheer != null)
                    mSFXCrowdCheer.Play(0.35f);

			}
		
		if( mPerfectHitParticles!=null )
			if( mPerfectHit )
			{
				mPerfectHitParticles.Play();
				if( mSFXHitPerfect!=null)
					mSFXHitPerfect.Play();
                if (mSFXCrowdCheer != null)
                    mSFXCrowdCheer.Play(0.95f);

			}
		
		if( mSpinnMarker != null)
			mSpinnMarker.gameObject.SetActive( false );
		
		// Cleared so the next hit counts as weak unless the flags are set again.
		mNormalHit = false;
		mPerfectHit = false;
	}
		
	public void Hide()
	{
		if( mRenderer!=null)
			mRenderer.enabled = false;
	}
	
}
