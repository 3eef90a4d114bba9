/*
 * Pulses an object's scale from its starting size up to (1 + `mScaleIncrease`) times that size and
 * back, then deactivates it. The timer climbs from 0 to 1 at 2/`mLifetime` per second, then
 * reverses. The object starts inactive.
 */
using UnityEngine;

public class FeedbackTextOld : MonoBehaviour 
{
    private Transform mTrans;
    private GameObject mGO;
    public float mScaleIncrease = 1f;
    public float mLifetime = 0.35f;
    private Vector3 mStartScale;
    private Vector3 mEndScale;
    private float mTimer;
    private float mSpeed;
	
	private void Awake ()
    {
        this.mTrans = transform;
        this.mGO = gameObject;
        this.mStartScale = this.mTrans.localScale;
        // Example: the default increase of 1 doubles the scale at the peak.
        this.mEndScale = mStartScale * (1f + this.mScaleIncrease);
        this.mTimer = 0f;
        // With the default 0.35 seconds, the rise takes 0.175 seconds and the fall another 0.175.
        this.mSpeed = 1f / this.mLifetime * 2f;
        this.mGO.SetActive(false);
	}

	private void Update()
    {
        this.mTimer += this.mSpeed * Time.deltaTime;
        if (this.mTimer >= 1f)
        {
            this.mTimer = 1f;
            this.mSpeed = -Mathf.Abs(this.mSpeed);
        }
        if (this.mTimer <= 0f)
            this.mGO.SetActive(false);
        this.mTrans.localScale = Vector3.Lerp(this.mStartScale, this.mEndScale, this.mTimer);
	}

    public void Activate()
    {
    }
}
