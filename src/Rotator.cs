/*
 * Spins the transform by adding mRotationVelocity degrees per second to a stored Euler angle. It
 * starts at a random fraction of one second's turn, so instances begin at different angles.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
	Transform mTrans;
	
	Vector3 mEulerAngles;
	public Vector3 mRotationVelocity = Vector3.up * 360 ;
	void Start ()
	{
		mTrans = transform;
		mEulerAngles = mTrans.eulerAngles;
		mEulerAngles += mRotationVelocity * Random.value;
		mTrans.eulerAngles = mEulerAngles;
	}
	
	public void SetRotationVelocity(Vector3 angle, float velocity)
	{
		mRotationVelocity = angle * velocity;
	}
	void Update ()
	{
		mEulerAngles += mRotationVelocity * Time.deltaTime;
		mTrans.eulerAngles = mEulerAngles;
	}
}
