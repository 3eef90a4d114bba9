/*
 * Plays game audio through static methods backed by one persistent SoundManager. Awake keeps the
 * first instance across scenes, destroys duplicates, and copies its inspector sources into static
 * fields, which stay null until then. Sounds are looked up in SoundBank by index and routed by
 * family: one-shots go to a shared source, loops to one of two loop sources. Pitched repeats go
 * round robin to a pool of sources, driven by coroutines on the instance. The mute choice persists
 * in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{
	public AudioSource mOneShotSource;
	public AudioSource mLoopSource1;
	public AudioSource mLoopSource2;
	public AudioSource[] mRepeatPitchSources;
	/// <summary>
	/// Static copies of the inspector fields above, filled by Awake so the static methods can reach
	/// them.
	/// </summary>
	private static AudioSource mSOneShotSource = null;
	private static AudioSource mSLoopSource1;
	private static AudioSource mSLoopSource2;
	private static AudioSource[] mSRepeatPitchSources;

	private static string mCurrentLoop1Name;
	private static string mCurrentLoop2Name;
	private static int mNextRepeatSource;
	private static bool mMute = false;
	public static bool Mute
	{
		set
		{
			mMute = value;
			// Saving here lets Awake restore the choice on the next launch. Disabling the sources
			// also silences loops that are already playing.
			PlayerPrefs.SetInt("SoundMute", mMute ? 1 : 0);
			mSOneShotSource.enabled = !mMute;
			mSLoopSource1.enabled = !mMute;
			mSLoopSource2.enabled = !mMute;
		}
		get { return mMute; }
	}

	private static SoundManager Instance;

	void Awake()
	{
		// The first SoundManager to wake becomes the singleton. Any later one, for example from
		// reloading a scene that contains it, destroys its own GameObject and skips the rest.
		if (Instance == null)
		{
			Instance = this;
		}
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		mSOneShotSource = mOneShotSource;
		mSLoopSource1 = mLoopSource1;
		mSLoopSource2 = mLoopSource2;
		mSRepeatPitchSources = mRepeatPitchSources;
		mNextRepeatSource = 0;
		// Setting the property rather than the field also applies the saved state to the sources.
		Mute = (PlayerPrefs.GetInt("SoundMute", 0) == 1);
	}

	public static void Play(SoundPosition soundPos)
	{
		Play(SoundBank.Get(soundPos.mSoundIndex));
	}

	public static void Play(SoundPosition soundPos, float Volume)
	{
		Play(SoundBank.Get(soundPos.mSoundIndex), Volume);
	}

	/// <summary>
	/// Uses the sound's own mVolume, while the overload below takes a volume from the caller. A
	/// family other than OneShot or Loop plays nothing.
	/// </summary>
	private static void Play(Sound sound)
	{
		if (Mute)
		{
			return;
		}

		// GetClip picks a random variant, so two plays of the same sound may use different clips.
		AudioClip clip = sound.GetClip();

		if(clip == null)
		{
			Debug.LogError("Attempted to play a sound which returned a null clip. Sound Name: " + sound.Name);
			return;
		}

		switch (sound.mFamily)
		{
			case SoundFamily.OneShot:
				PlayOneShot(clip, sound.mVolume);
				break;
			case SoundFamily.Loop:
				PlayLoop(sound, clip, sound.mVolume);
				break;
		}
	}

	private static void Play(Sound sound, float Volume)
	{
		if (Mute)
		{
			return;
		}

		AudioClip clip = sound.GetClip();

		if (clip == null)
		{
			Debug.LogError("Attempted to play a sound which returned a null clip. Sound Name: " + sound.Name);
			return;
		}

		switch (sound.mFamily)
		{
			case SoundFamily.OneShot:
				PlayOneShot(clip, Volume);
				break;
			case SoundFamily.Loop:
				PlayLoop(sound, clip, Volume);
				break;
		}
	}

	private static void PlayOneShot(AudioClip clip, float volume)
	{
		if (mSOneShotSource == null)
		{
			Debug.LogError("There was no OneShotSource. Make sure the scene has a SoundManager and that the SoundManager has it's OneShotSource assigned.");
			return;
		}
		if (clip != null)
		{
			mSOneShotSource.PlayOneShot(clip, volume);
		}
	}

	/// <summary>
	/// A sound already playing on either source, in any of its clip variants, only has its volume
	/// updated, so repeated calls never restart or double a loop. At most two distinct loops play
	/// at once; a third is dropped with an error.
	/// </summary>
	private static void PlayLoop(Sound sound, AudioClip clip, float volume)
	{
		if (mSLoopSource1.isPlaying && System.Array.IndexOf(sound.mAudioClips, mSLoopSource1.clip) >= 0)
		{
            mSLoopSource1.volume = volume;
		}
        else if (mSLoopSource2.isPlaying && System.Array.IndexOf(sound.mAudioClips, mSLoopSource2.clip) >= 0)
		{
            mSLoopSource2.volume = volume;
		}
		else if (!mSLoopSource1.isPlaying)
		{
			// Source 1 is preferred whenever it is free, so source 2 is used only while source 1
			// is busy.
			PlayLoop(mSLoopSource1, clip, volume);
		}
		else if (!mSLoopSource2.isPlaying)
		{
			PlayLoop(mSLoopSource2, clip, volume);
		}
		else
		{
			Debug.LogError("Attempted to play a loop but both loop-sources were already busy.");
			return;
		}
	}

	private static void PlayLoop(AudioSource source, AudioClip clip, float volume)
	{
		source.clip = clip;
		source.volume = volume;
		source.Play();
	}

	public static void StopLoop(SoundPosition soundPos)
	{
		StopLoop(SoundBank.Get(soundPos.mSoundIndex));
	}

	public static void StopLoop(int soundIndex)
	{
		StopLoop(SoundBank.Get(soundIndex));
	}

	public static void StopLoop(SoundEffect effect)
	{
		StopLoop(effect.mSound);
	}

	/// <summary>
	/// Compares against every clip variant, because PlayLoop may have started any of them. Both
	/// sources are checked, so the sound stops on whichever source holds it.
	/// </summary>
	private static void StopLoop(Sound sound)
	{
		if (!mSLoopSource1.isPlaying && !mSLoopSource2.isPlaying) { return; }

		if (mSLoopSource1.isPlaying)
		{
			for (int i = 0; i < sound.mAudioClips.Length; ++i)
			{
				if (mSLoopSource1.clip == sound.mAudioClips[i])
				{
					mSLoopSource1.Stop();
					break;
				}
			}
		}
		if (mSLoopSource2.isPlaying)
		{
			for (int i = 0; i < sound.mAudioClips.Length; ++i)
			{
				if (mSLoopSource2.clip == sound.mAudioClips[i])
				{
					mSLoopSource2.Stop();
					break;
				}
			}
		}
	}

	public static void RepeatWithPitching(SoundPosition soundPos, int repeats, float delayBetweenRepeats, float basePitch, float pitchIncrease)
	{
		if (Mute)
		{
			return;
		}

		Sound sound = SoundBank.Get(soundPos.mSoundIndex);
		// Sources are handed out round robin: with three sources the index goes 0, 1, 2, 0. A
		// fourth overlapping call therefore shares a source with the first and resets its pitch.
		// The coroutine runs on Instance, so the singleton must exist.
		Instance.StartCoroutine(RepeatPitchRoutine(mNextRepeatSource, sound, repeats, delayBetweenRepeats, basePitch, pitchIncrease));
		++mNextRepeatSource;
		mNextRepeatSource = mNextRepeatSource % mSRepeatPitchSources.Length;
	}

	private static IEnumerator RepeatPitchRoutine(int sourceIndex, Sound sound, int repeats, float delayBetweenRepeats, float basePitch, float pitchIncrease)
	{
		int count = 0;
		while (count < repeats)
		{
			AudioClip clip = sound.GetClip();
			// Pitch rises linearly per repeat: base 1.0 and increase 0.1 give 1.0, 1.1 and 1.2 for
			// three repeats. A repeats value of 0 or less plays nothing, and the wait follows the
			// last play too.
			mSRepeatPitchSources[sourceIndex].pitch = basePitch + pitchIncrease * count;
			mSRepeatPitchSources[sourceIndex].PlayOneShot(clip, sound.mVolume);
			++count;
			yield return new WaitForSeconds(delayBetweenRepeats);
		}
	}
}

[System.Serializable]
public class Sound
{
	public string Name;
    public AudioClip[] mAudioClips;
	
	public SoundFamily mFamily;
	public SoundCategory mCategory;

	public float mVolume = 1.0f;

	public AudioClip GetClip()
	{
		// Random.Range with int arguments excludes the maximum, so every index from 0 to Length-1
		// can be picked. An empty array throws IndexOutOfRangeException.
		return mAudioClips[Random.Range(0, mAudioClips.Length)];
	}
}

[System.Serializable]
public class SoundCollection
{
	public string Name;
	public SoundPosition[] mSounds;
}

[System.Serializable]
public class SoundPosition
{
	public SoundFamily mFamily;
	public SoundCategory mCategory;
	/// <summary>
	/// The index every SoundManager call that takes a SoundPosition passes to SoundBank.Get.
	/// </summary>
	public int mSoundIndex;
	public int mLocalSoundIndex;
}
