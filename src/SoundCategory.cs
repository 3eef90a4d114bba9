using UnityEngine;

/**
 * The types of sounds used in the game.
 */
public enum SoundCategory
{
	/// <summary>
	/// Ordinal values follow declaration order; add new categories at the end.
	/// </summary>
	Player,
	Feedback,
	GUI_Button,
	GUI_Event,
	Cartoon
}
