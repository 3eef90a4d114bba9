/*
 * Moves a graphic child at random inside a diamond around its origin each frame, and Launch hands
 * the body to physics with a push and a random spin.
 */
using UnityEngine;

public class GoalieHand: MonoBehaviour
{
	public Transform mGFX;
	public float mMaxDistance = 0.5f;
	public float mVelocity = 5f,mLaunchVelocity = 15f;
	public UIButton mUIButton;
	
	Vector3 mDirection;
	Vector3 mNewPos = Vector3.zero;
	
	void Awake()
	{
		// insideUnitCircle gives a length of up to 1, so speed differs from one direction to the
		// next.
		mDirection = Random.insideUnitCircle;		
		mUIButton.Managed = true;
		if (mUIButton.Managed)
		    mUIButton.manager = (SpriteManager)FindObjectOfType(typeof(SpriteManager));
	}
	
	public void SetState(bool state)
	{
		enabled = state;
		
	}
	
	public void Launch(Vector3 direction)
	{
		rigidbody.isKinematic = false;
		rigidbody.velocity +=  direction * mLaunchVelocity;		
		rigidbody.angularVelocity =  Vector3.forward * Random.Range(180f,180f * 3f) * (Random.value < 0.5f ? -1:1); 
	}
	
	
	void Update () 
	{
		mNewPos = mGFX.localPosition + mDirection * mVelocity * Time.deltaTime;
		
		// The sum of |x| and |y| bounds a diamond. At a limit of 0.5, (0.3, 0.3) sums to 0.6, so
		// that step is dropped and a new direction is drawn for the next frame.
		if (Mathf.Abs(mNewPos.x) + Mathf.Abs(mNewPos.y) > mMaxDistance)
		{
			mDirection = Random.insideUnitCircle;			
		}
		else
		{
			mGFX.localPosition = mNewPos;	
		}
	}
}
