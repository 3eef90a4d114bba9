/*
 * Toggles music and sound effects together, based on the music state, and keeps an indicator
 * object active while sound is muted.
 */
using UnityEngine;

public class ButtonToggleSound : ButtonAction
{
	public GameObject XXX;
	public SoundEffect mON;
	public SoundEffect mOFF;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{	
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			// Enabled music means this press mutes, and the same value drives both managers.
			bool state = EliasMusicManager.MusicEnabled;
			EliasMusicManager.MuteMusic(state);
			
			SoundManager.Mute = state;
			
			if (state)
			{
				if (mOFF != null) { mOFF.Play(); }
			}
			else
			{ 
				if (mON != null) { mON.Play(); }
			}
		}
	}
	
	private void Update()
	{
		if (XXX.activeSelf != SoundManager.Mute)
		{
			XXX.SetActive(SoundManager.Mute);
		}
	}
}
