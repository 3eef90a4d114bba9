using System;
using UnityEngine;

/// <summary>
/// Wraps the object's Animation: OnStartEvent fires when a clip is started through it, and
/// OnEndEvent once that clip has stopped playing.
/// </summary>
public class AnimatedObject : MonoBehaviour
{
	public event Action OnStartEvent;
	public event Action OnEndEvent;

	private Animation mAnimation;
	private string mPlaying;

	private Animation Anim
	{
		get
		{
			if (mAnimation == null)
			{
				mAnimation = animation;
			}
			return mAnimation;
		}
	}

	/// <summary>
	/// Plays the default clip. The object is activated first, as an inactive object plays nothing.
	/// </summary>
	public void PlayAnimation()
	{
		PlayAnimation(Anim.clip.name);
	}

	public void PlayAnimation(string clipName)
	{
		SetActive(true);
		Anim.Play(clipName);
		Started(clipName);
	}

	public void CrossfadeAnimation(string clipName, float fadeLength)
	{
		SetActive(true);
		Anim.CrossFade(clipName, fadeLength);
		Started(clipName);
	}

	public void SetActive(bool state)
	{
		gameObject.SetActive(state);
	}

	private void Started(string clipName)
	{
		mPlaying = clipName;
		if (OnStartEvent != null)
		{
			OnStartEvent();
		}
	}

	private void Update()
	{
		if (mPlaying == null || Anim.IsPlaying(mPlaying))
		{
			return;
		}
		mPlaying = null;
		if (OnEndEvent != null)
		{
			OnEndEvent();
		}
	}
}
