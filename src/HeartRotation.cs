/*
 * Spins the first child about world y at `mRotationVelocity` degrees per second. Each copy starts
 * at a random angle between 0 and 180, so copies started together are out of phase.
 */
using UnityEngine;

public class HeartRotation : MonoBehaviour
{
    private Transform mTrans;
    private Vector3 mEulerAngles;
    public float mRotationVelocity = 360f;

    private void Start ()
    {
        this.mEulerAngles = Vector3.up * 180f * Random.value;
        // The object must have at least one child.
        this.mTrans = transform.GetChild(0);
    }

    private void Update()
    {
        this.mEulerAngles.y += this.mRotationVelocity * Time.deltaTime;
        this.mTrans.eulerAngles = this.mEulerAngles;
    }
}
