/*
 * Plays looping music tracks loaded from Resources by id, each on an AudioSource taken from
 * mAudioSourcePool, and records each one as a PlayingMusic entry in mMusicSources. The static
 * calls only set targets and flags on these entries. Every frame, Update then moves each source's
 * volume toward fadeToVolume × baseVolume and its pitch toward fadeToPitch. It also stops any
 * entry whose fade-out reaches zero volume, returns its object to the pool and removes the entry.
 * The first instance becomes the persistent singleton and keeps its pool across scene loads, while
 * most static calls return without effect when no instance exists.
 */
using UnityEngine;

/// <summary>
/// Holds the state of one track. baseVolume scales both the volume target and the fade rate, and
/// the speeds are in units per second.
/// </summary>
public class PlayingMusic
{
	public string soundID;
	public AudioSource source;
	public float baseVolume;
	public bool fadeOutAndStop = false;
	public float fadeToVolume = 1;
	public float fadeVolumeSpeed = 1;
	public float fadeToPitch = 1;
	public float fadePitchSpeed = 1;
	
}

public class EliasMusicManager : MonoBehaviour {
	public AutoIncreasePool mAudioSourcePool;

	private PlayingMusic[] mMusicSources;

	private static EliasMusicManager Local;

	public static bool MusicEnabled
	{
		get
		{
			// A missing key reads as 1, so music starts out enabled, and the stored value persists
			// between sessions.
			return PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
		}
		set
		{
			PlayerPrefs.SetInt("MusicEnabled", value ? 1 : 0);
		}
	}

	void Awake()
	{
		// A later instance destroys its own pool and then itself, so only one manager and one set
		// of sources survive scene changes.
		if (Local == null)
		{
			Local = this;
			mMusicSources = new PlayingMusic[0];
			DontDestroyOnLoad(Local.gameObject);
			Local.mAudioSourcePool.StayAlive();
		}
		else
		{
			mAudioSourcePool.Vanish();
			Destroy(gameObject);
		}
	}

	void Start()
	{
		// This makes ReleaseAll on the pool do nothing, so that call cannot deactivate sources
		// that are still playing.
		mAudioSourcePool.mResistReleaseAll = true;
	}

	public static void PlayMusic(string id)
	{
		PlayMusic(id, 1);
	}

	public static void PlayMusic(string id, float volume)
	{
		if (Local == null)
		{
			return;
		}

		PlayingMusic music = MusicPlaying(id);
		// A track that is already listed is not started again. Its pending fade-out is cancelled,
		// its targets are reset to 1, and the volume argument is not applied.
		if(music != null) //Already playing
		{
			music.fadeOutAndStop = false;
			music.fadeToVolume = 1;
			music.fadeVolumeSpeed = 1;
			music.fadeToPitch = 1;
			music.fadePitchSpeed = 1;
			return;
		}
		
		AudioClip clip = Resources.Load(id) as AudioClip;
		if(clip == null)
		{
			return;
		}
		
		
		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource source = obj.GetComponent<AudioSource>();
		// If the pooled object has no AudioSource, it is handed back and the call does nothing.
		if(source == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
		source.clip = clip;
		source.loop = true;

		PlayingMusic newMusic = new PlayingMusic();
		newMusic.soundID = id;
		newMusic.source = source;
		newMusic.source.volume = volume;
		// Example: a volume of 0.5 gives baseVolume 0.5 and a target of 1 × 0.5 = 0.5, and fades
		// then move at 0.5 per second.
		newMusic.baseVolume = volume;
		newMusic.source.pitch = 1;
		
		ActiveRecursively.Set(newMusic.source.gameObject, true);
		// While music is muted, the track still starts and is listed, but it stays silent with a
		// target of 0.
		if(!EliasMusicManager.MusicEnabled)
		{
			newMusic.source.volume = 0;
			newMusic.fadeToVolume = 0;
		}
		
		
		newMusic.source.Play();
		
		ArrayHelper.AddObjectToArray<PlayingMusic>(newMusic, Local.mMusicSources, out Local.mMusicSources);
	}

	public static void PlayMusicWithVolumeAndPitch(string id, float volume, float pitch)
	{
		if (Local == null)
		{
			return;
		}
		
		PlayingMusic music = MusicPlaying(id);
		if(music != null) //Already playing
		{
			music.fadeOutAndStop = false;
			music.source.volume = MusicEnabled ? volume : 0;
			music.source.pitch = pitch;

			return;
		}
		
		AudioClip clip = Resources.Load(id) as AudioClip;
		if(clip == null)
		{
			return;
		}
		
		
		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource source = obj.GetComponent<AudioSource>();
		if(source == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
		source.clip = clip;
		source.loop = true;
		
		PlayingMusic newMusic = new PlayingMusic();
		newMusic.soundID = id;
		newMusic.source = source;
		newMusic.source.volume = volume;
		// Setting baseVolume to 1 makes fadeToVolume the absolute volume, so the target here is
		// the given volume.
		newMusic.baseVolume = 1;
		newMusic.source.pitch = pitch;
		newMusic.fadeToVolume = volume;
		newMusic.fadeToPitch = pitch;
		
		ActiveRecursively.Set(newMusic.source.gameObject, true);
		if(!EliasMusicManager.MusicEnabled)
		{
			newMusic.source.volume = 0;
			newMusic.fadeToVolume = 0;
		}
		
		
		newMusic.source.Play();
		
		ArrayHelper.AddObjectToArray<PlayingMusic>(newMusic, Local.mMusicSources, out Local.mMusicSources);
	}
	
	public static void FadeInMusic(string id, float tovolume, float fadespeed)
	{
		if (Local == null)
		{
			return;
		}

		PlayingMusic music = MusicPlaying(id);
		if(music != null) //Already playing
		{
			music.fadeOutAndStop = false;
			music.fadeToVolume = tovolume;
			music.fadeVolumeSpeed = fadespeed;
			return;
		}
		
		AudioClip clip = Resources.Load(id) as AudioClip;
		if(clip == null)
		{
			return;
		}
		
		
		GameObject obj = Local.mAudioSourcePool.GetObj();
		AudioSource source = obj.GetComponent<AudioSource>();
		if(source == null)
		{
			Local.mAudioSourcePool.ReleaseObj(obj);
			return;
		}
		source.clip = clip;
		source.loop = true;
		
		PlayingMusic newMusic = new PlayingMusic();
		newMusic.soundID = id;
		newMusic.source = source;
		// The track starts silent and rises by fadespeed per second. Example: a tovolume of 0.8
		// with a fadespeed of 0.4 reaches 0.8 after 2 seconds.
		newMusic.source.volume = 0;
		newMusic.baseVolume = 1;
		newMusic.source.pitch = 1;
		newMusic.fadeToVolume = tovolume;
		newMusic.fadeVolumeSpeed = fadespeed;
		newMusic.fadeToPitch = 1;
		
		ActiveRecursively.Set(newMusic.source.gameObject, true);
		if(!EliasMusicManager.MusicEnabled)
		{
			newMusic.source.volume = 0;
			newMusic.fadeToVolume = 0;
		}
		
		
		newMusic.source.Play();
		
		ArrayHelper.AddObjectToArray<PlayingMusic>(newMusic, Local.mMusicSources, out Local.mMusicSources);
	}
	
	public static void PlayMusicAndFadeOutOthers(string id)
	{
		// Fading out first also flags any track with this id, but the play call that follows finds
		// that track and clears the flag, so it keeps playing.
		FadeOutAllMusic();
		PlayMusic(id);
	}
	
	public static void PlayMusicAndFadeOutOthers(string id, float volume)
	{
		FadeOutAllMusic();
		PlayMusic(id, volume);
	}
	
	public static void PlayMusicAndFadeOutOthersWithSpeed(string id, float fadespeed)
	{
		FadeOutAllMusicWithSpeed(fadespeed);
		PlayMusic(id);
	}
	
	public static void FadeInMusicAndFadeOutOthers(string id, float tovolume, float fadespeed)
	{
		FadeOutAllMusic();
		FadeInMusic(id, tovolume, fadespeed);
	}
	
	public static void FadeInMusicAndFadeOutOthersWithSpeed(string id, float tovolume, float fadespeed, float othersfadespeed)
	{
		FadeOutAllMusicWithSpeed(othersfadespeed);
		FadeInMusic(id, tovolume, fadespeed);
	}
	
	public static void FadeOutMusic(string id)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeOutAndStop = true;
			}
		}
	}
	
	public static void FadeOutMusicWithSpeed(string id, float fadeSpeed)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeOutAndStop = true;
				Local.mMusicSources[i].fadeVolumeSpeed = fadeSpeed;
			}
		}
	}
	
	public static void FadeOutAllMusic()
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeOutAndStop = true;
		}
	}
	
	public static void FadeOutAllMusicWithSpeed(float fadeSpeed)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeOutAndStop = true;
			Local.mMusicSources[i].fadeVolumeSpeed = fadeSpeed;
		}
	}

	public static void PitchAllMusic(float pitch, float pitchspeed)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeToPitch = pitch;
			Local.mMusicSources[i].fadePitchSpeed = pitchspeed;
		}
	}
	
	public static void PitchMusic(string id, float pitch, float pitchspeed)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeToPitch = pitch;
				Local.mMusicSources[i].fadePitchSpeed = pitchspeed;
			}
		}
	}
	
	public static void StopMusic(string id)
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			if(Local.mMusicSources[i].soundID == id)
			{
				Local.mMusicSources[i].fadeOutAndStop = true;
				// At a speed of 10000 the step is far larger than any volume up to 1 in a normal
				// frame, so the source stops on the next Update rather than during this call.
				// Example: a baseVolume of 0.5 at 60 fps gives a step of about 83.
				Local.mMusicSources[i].fadeVolumeSpeed = 10000;
			}
		}
	}
	
	public static void StopAllMusic()
	{
		if (Local == null)
		{
			return;
		}

		for(int i=0; i<Local.mMusicSources.Length; i++)
		{
			Local.mMusicSources[i].fadeOutAndStop = true;
			Local.mMusicSources[i].fadeVolumeSpeed = 10000;
		}
	}

	public static void MuteMusic(bool mute)
	{
		MusicEnabled = !mute;
		// Unmuting sets each source straight to its baseVolume with a multiplier target of 1, and
		// muting zeroes both the volume and the target.
		if(Local.mMusicSources != null)
		{
			if(MusicEnabled)
			{
				for(int i=0; i<Local.mMusicSources.Length; i++)
				{
					if(Local.mMusicSources[i] != null)
					{
						Local.mMusicSources[i].source.volume = Local.mMusicSources[i].baseVolume;
						Local.mMusicSources[i].fadeToVolume = 1;
					}
				}
			}
			else
			{
				for(int i=0; i<Local.mMusicSources.Length; i++)
				{
					if(Local.mMusicSources[i] != null)
					{
						Local.mMusicSources[i].source.volume = 0;
						Local.mMusicSources[i].fadeToVolume = 0;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns the first listed entry with this id, even one that is fading out, or null if there
	/// is none.
	/// </summary>
	public static PlayingMusic MusicPlaying(string id)
	{
		if (Local == null)
		{
			return null;
		}

		// Muted tracks count as playing too, so Play calls never start a second source for them.
		if(Local.mMusicSources != null)
		{
			for(int i=0; i<Local.mMusicSources.Length; i++)
			{
				if(Local.mMusicSources[i] != null && Local.mMusicSources[i].soundID == id)
				{
					return Local.mMusicSources[i];
				}
			}
		}
		return null;
	}
	
	void Update()
	{
		// The index only advances when nothing was removed, because a removal shifts the next
		// entry into slot i.
		for(int i=0; i<mMusicSources.Length;)
		{
			bool remove = false;
			if(mMusicSources[i] != null)
			{
				if(mMusicSources[i].fadeOutAndStop)
				{
					// The fade-out rate is fadeVolumeSpeed × baseVolume per second, falling back
					// to baseVolume when the speed is 0 or negative. A muted track is already at
					// 0, so it is removed on its first fade-out frame.
					mMusicSources[i].source.volume = Mathf.MoveTowards(mMusicSources[i].source.volume, 0, ((mMusicSources[i].fadeVolumeSpeed>0?mMusicSources[i].fadeVolumeSpeed * mMusicSources[i].baseVolume:mMusicSources[i].baseVolume)* Time.deltaTime));
					if(mMusicSources[i].source.volume <= 0)
					{
						mMusicSources[i].source.Stop();
						// Returning the object may destroy it if the pool has grown beyond its
						// default size.
						mAudioSourcePool.ReleaseObj(mMusicSources[i].source.gameObject);
						ArrayHelper.RemoveIndexFromArray<PlayingMusic>(i, mMusicSources, out mMusicSources);
						remove = true;
					}
				}
				else
				{
					// While muted the volume stays at zero; unmuting restores it.
					if(MusicEnabled && mMusicSources[i].source.volume != mMusicSources[i].fadeToVolume)
					{
						mMusicSources[i].source.volume = Mathf.MoveTowards(mMusicSources[i].source.volume, mMusicSources[i].fadeToVolume * mMusicSources[i].baseVolume, ((mMusicSources[i].fadeVolumeSpeed>0?mMusicSources[i].fadeVolumeSpeed * mMusicSources[i].baseVolume:mMusicSources[i].baseVolume)* Time.deltaTime));
					}
					if(mMusicSources[i].source.pitch != mMusicSources[i].fadeToPitch)
					{
						// Pitch moves at fadePitchSpeed per second, or at 1 when that speed is 0
						// or negative, and it is eased even while music is muted.
						mMusicSources[i].source.pitch = Mathf.MoveTowards(mMusicSources[i].source.pitch, mMusicSources[i].fadeToPitch, ((mMusicSources[i].fadePitchSpeed>0?mMusicSources[i].fadePitchSpeed:1)*Time.deltaTime));
					}
				}
			}
			
			if(!remove)
			{
				i++;
			}
		}
	}
}
