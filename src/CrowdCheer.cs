/*
 * Picks a looping crowd cheer from velocity bands, scales its volume within the chosen band, and
 * stops or fades it. `SetCheerValue` checks the entries in array order, and the first band that
 * contains the velocity wins. `mCurrentCheer` records the active entry, with -1 meaning none.
 * `FadeOutCheer` starts a coroutine that lowers the volume by 0.25 per second. Any later
 * `SetCheerValue` clears `mFadingOut`, which ends the coroutine without stopping the newly chosen
 * cheer. `Goal` forces entry 2 at its band's maximum velocity.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CheerData
{
    public float mMinVelocity;
    public float mMaxVelocity;
    public SoundEffect mSFX;

    public float mMinVolume;
    public float mMaxVolume;

    public float LastVolume { get; private set; }
    
    public bool Check(float velocity)
    {
        // Both ends are inclusive, so a velocity on a shared boundary goes to the earlier entry in
        // the array.
        return this.mMinVelocity <= velocity && velocity <= this.mMaxVelocity;
    }

    public void Play(float velocity)
    {
        // Example: band 0.5..1.0 with volume 0.2..0.8 at velocity 0.75 gives t = 0.5 and a volume
        // of 0.5.
        this.LastVolume = Mathf.Lerp(this.mMinVolume, this.mMaxVolume, (velocity - this.mMinVelocity) / (this.mMaxVelocity - this.mMinVelocity));
        this.mSFX.Play(this.LastVolume);
    }

    public void Stop()
    {
        SoundManager.StopLoop(mSFX);
    }
}

public class CrowdCheer : MonoBehaviour
{
    private const float FADE_OUT_SPEED = 0.25f;
    public CheerData[] mTravelling;

    private int mCurrentCheer = -1;

    private bool mFadingOut;
    private float mFadeVolume;

    public void SetCheerValue(float velocity)
    {
        this.mFadingOut = false;
        for (int i = 0; i < this.mTravelling.Length; ++i)
        {
            if (this.mTravelling[i].Check(velocity))
            {
                // The previous entry is stopped only when switching; the same entry simply replays
                // with its new volume.
                if (this.mCurrentCheer != i)
                    this.StopCurrentCheer();
                this.mTravelling[i].Play(velocity);
                this.mCurrentCheer = i;
                return; 
            }
        }
        // With no match, the current entry stops and none is tracked as current.
        this.StopCurrentCheer();
        this.mCurrentCheer = -1;
    }

    public void StopCurrentCheer()
    {
        if (this.mCurrentCheer != -1)
        {
            this.mTravelling[this.mCurrentCheer].Stop();
        }
    }

    public void FadeOutCheer()
    {
        if (this.mCurrentCheer == -1)
        {
            return;
        }

        this.mFadingOut = true;
        // The fade starts from the volume last set by `Play`.
        this.mFadeVolume = this.mTravelling[this.mCurrentCheer].LastVolume;

        // Coroutines cannot start on an inactive object, so in that case the cheer is stopped
        // outright.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeOutRoutine());
        }
        else
        {
            this.mTravelling[this.mCurrentCheer].Stop();
        }
    }

    private void OnLevelWasLoaded()
    {
        // On a scene load, any running fade is abandoned and the current cheer is stopped.
        StopAllCoroutines();
        StopCurrentCheer();
    }

    private IEnumerator FadeOutRoutine()
    {
        while (this.mFadingOut && this.mFadeVolume > 0f)
        {
            // Example: a fade from 0.8 lasts 0.8 / 0.25 = 3.2 seconds.
            this.mFadeVolume -= Time.deltaTime * FADE_OUT_SPEED;
            // The entry's effect is replayed every frame to apply the lowered volume.
            this.mTravelling[this.mCurrentCheer].mSFX.Play(this.mFadeVolume);
            yield return new WaitForEndOfFrame();
        }

        // A fade that ran to silence stops the loop.
        if (this.mFadingOut)
        {
            this.mTravelling[this.mCurrentCheer].Stop();
        }
        this.mFadingOut = false;
    }

    public void Goal()
    {
        this.StopCurrentCheer();
        this.mTravelling[2].Play(this.mTravelling[2].mMaxVelocity);
        this.mCurrentCheer = 2;
    }

    public void Miss()
    {
        this.StopCurrentCheer();
    }
}
