/*
 * While the wind trail is not blowing, waits a random time between `mMinWait` and `mMaxWait`. It
 * then gives the trail freshly generated points, sets the trail's duration, and starts it. Once
 * the trail stops blowing, a new wait begins.
 */
using UnityEngine;

public class OccasionalWind : MonoBehaviour
{
    public WindTrail mWindTrail;
    public WindTrailGenerator mGenerator;

    public float mMinWait;
    public float mMaxWait;

    private bool mWaiting;
    private float mWait;
    private float mWaitTimer;

    private PointInTime[] Generate()
    {
        return mGenerator.Generate();
    }

    private void Update()
    {
        if (this.mWindTrail != null && !this.mWindTrail.Blowing)
        {
            if (!this.mWaiting)
            {
                // The first idle frame only picks the wait; counting starts on the next frame.
                this.mWaiting = true;
                this.mWait = Random.Range(this.mMinWait, this.mMaxWait);
                this.mWaitTimer = 0f;
            }
            else
            {
                this.mWaitTimer += Time.deltaTime;
                if (this.mWaitTimer >= this.mWait)
                {
                    this.mWaiting = false;
                    this.mWindTrail.ExternallyGenerated(Generate());
                    // Duration is the generator's length divided by its speed, for example 20/10 =
                    // 2 seconds; it falls back to 1 second when the speed is not positive.
                    this.mWindTrail.mLengthInSeconds = mGenerator.mSpeed > 0f ? mGenerator.mLength / mGenerator.mSpeed : 1f;
                    this.mWindTrail.Go();
                }
            }
        }
    }
}
