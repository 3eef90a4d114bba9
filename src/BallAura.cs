/*
 * Drives a particle aura and a light on the ball from `BallMovement.VelocityRatio`. While the game
 * is playing and the ratio reaches `mParticleStart`, emission rate, particle start speed and light
 * intensity are interpolated across the rest of the ratio range. Below that threshold, emission
 * and light drop to zero but the particle system keeps playing. Outside play, the system is
 * stopped and cleared.
 */
using UnityEngine;

public class BallAura : MonoBehaviour
{
    public float mMinParticleSpeed;

    public Light mLight;
    public float mMinLight;
    

    public float mParticleStart = 0.75f;
    public float mMinParticles = 150f;
    public float mMaxParticles = 300f;
    public float mMaxParticleSpeed = -2f;
    public float mMaxLight = 1f;

    private ParticleSystem mParticles;
    private float mTotalValue;

	private void Awake ()
	{
        mParticles = this.particleSystem;
        this.mTotalValue = 1f - mParticleStart;
	}

	private void Update ()
	{
	    if (GameController.Playing)
	    {
	        if (BallMovement.VelocityRatio >= this.mParticleStart)
	        {
                if (! mParticles.isPlaying)
                {
                    this.mParticles.Play();
                }
	            // Example with defaults: a ratio of 0.875 gives 0.125 here and 0.5 after the
	            // division, so emission is Lerp(150, 300, 0.5) = 225.
	            float val = Mathf.Clamp01(BallMovement.VelocityRatio - this.mParticleStart);
	            val /= this.mTotalValue;
                this.mParticles.emissionRate = Mathf.Lerp(this.mMinParticles, this.mMaxParticles, val);
                this.mParticles.startSpeed = Mathf.Lerp(this.mMinParticleSpeed, this.mMaxParticleSpeed, val);
                this.mLight.intensity = Mathf.Lerp(this.mMinLight, this.mMaxLight, val);
            }
            else if (this.mParticles.emissionRate > 0)
            {
                this.mParticles.emissionRate = 0;
                mLight.intensity = 0;
            }
	    }
        else if (this.mParticles.isPlaying)
        {
            mParticles.Stop();
            // Clear removes particles already emitted, so none linger after play ends.
            mParticles.Clear();
            mLight.intensity = 0;
        }
	}
}
