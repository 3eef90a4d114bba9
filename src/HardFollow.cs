/*
 * Snaps this transform onto the target's position each `LateUpdate`, optionally pinning y to the
 * height recorded in `Awake`. Running in `LateUpdate` picks up the target's movement from that
 * frame's `Update`.
 */
using UnityEngine;

/** This class make the transform stick to the target transform. */
public class HardFollow : MonoBehaviour
{
    public Transform mTarget;
    public bool mYLocked;
	
    private Transform mTrans;
    private float mY;

    private void Awake()
    {
        mTrans = transform;
        mY = mTrans.position.y;
    }

    private Vector3 pos;
    private void LateUpdate()
    {
        mTrans.position = mTarget.position;

        if (this.mYLocked)
        {
            pos = mTrans.position;
            pos.y = mY;
            mTrans.position = pos;
        }
    }
}
