/*
 * Plays the sound effect at a given index and ignores indexes that are out of range or slots that
 * are empty.
 */
using UnityEngine;

public class SFXArray : MonoBehaviour
{
	public SoundEffect[] mSFXs;

	public void PlaySFX(int index)
	{
		if (index >= 0 && index < mSFXs.Length && mSFXs[index] != null)
		{
			mSFXs[index].Play();
		}
	}
}
