using UnityEngine;

/// <summary>
/// Static front for one ambience sound; the instance that wakes last wins.
/// </summary>
public class AmbiencePlayer : MonoBehaviour {
	public SoundEffect mSound;

	/// <summary>
	/// Use this singleton
	/// </summary>
	private static AmbiencePlayer Local;
	private void Awake()
	{
		Local = this;
	}

	/// <summary>
	/// Play the specified ambience
	/// </summary>
	public static void Play()
	{
		// Throws if no instance has woken yet.
		if (Local.mSound != null)
		{
			Local.mSound.Play();
		}
	}

	/// <summary>
	/// Stop the ambience
	/// </summary>
	public static void Stop()
	{
		if (Local.mSound != null)
		{
			SoundManager.StopLoop(Local.mSound.mSound);
		}
	}

}
