/*
 * Starts a practice session with player 0, an empty session ID and the quarter-final challenge
 * data.
 */
using UnityEngine;

public class ButtonStartPractise : ButtonAction
{
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			PlayerManager.SetActivePlayer(0);
			GameplayHooks.InitializeSession(string.Empty, ChallengeDataHandler.GetData(League.QuarterFinal));
		}
	}
}
