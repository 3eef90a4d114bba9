using UnityEngine;

/**
 * Whether a sound is meant to be played once or looped.
 */
public enum SoundFamily
{
	/// <summary>
	/// OneShot is zero and is therefore the default value.
	/// </summary>
	OneShot,
	Loop
}
