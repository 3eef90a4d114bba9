/*
 * Lets a scene object play its SoundPosition through SoundManager, with an optional volume.
 */
using UnityEngine;

public class SoundEffect : MonoBehaviour {
	public SoundPosition mSound;

	public void Play()
	{
		SoundManager.Play(mSound);
	}

	public void Play(float Volume)
	{
		SoundManager.Play(mSound, Volume);
	}
	
	void ButtonClick()
	{
		Play();
	}
}
