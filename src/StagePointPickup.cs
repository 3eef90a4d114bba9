using UnityEngine;

public class StagePointPickup : StagePickup 
{
	public SoundEffect mHitSFX;
	public AnimationClip mAnimRotating, mAnimPickedUp;
	
	protected AnimatedObject mAnimObj;	
	
	protected override void Start()
	{
		base.Start();
		
		// Only hides after the pickup animation finishes, and only when an AnimatedObject is
		// present.
		if( GetComponent<AnimatedObject>() != null )
		{
			mAnimObj = GetComponent<AnimatedObject>();
			mAnimObj.OnEndEvent += this.Sleep;
		}
	}
	
	void OnTriggerEnter( Collider other )
	{
		if( other.tag.CompareTo( mPlayerTag ) == 0 )
		{
			// With no AnimatedObject there is no pickup animation to end in Sleep, so it hides at once.
			if( mAnimObj != null )
			{
				mAnimObj.PlayAnimation( mAnimPickedUp.name );
			}
			else
			{
				mGO.SetActive( false );
			}
			SupporterTicker.Pulse();
		}
			
	}
	
	protected void Sleep()
	{
		mAnimObj.OnEndEvent -= this.Sleep;
		
		mGO.SetActive( false );
	}
}
