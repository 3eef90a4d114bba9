/*
 * Spins its object around the local Y axis at mRotationSpeed degrees per second, scaled by
 * deltaTime so the speed does not depend on frame rate.
 */
using UnityEngine;

public class RotateArena : MonoBehaviour {

	public float mRotationSpeed;

	private Transform mTrans;
	private Vector3 mRot;

	void Awake()
	{
		mTrans = GetComponent<Transform>();
		mRot = mTrans.localEulerAngles;
	}

	void Update()
	{
		mRot.y += mRotationSpeed * Time.deltaTime;
		mTrans.localEulerAngles = mRot;
	}
}
