/*
 * Button action with an empty input handler, so pressing it changes nothing.
 */
using UnityEngine;

public class ButtonToggleResolutionQuality : ButtonAction
{
	public GameObject XXX;

	public SoundEffect mHIGH;
	public SoundEffect mLOW;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{	
	}
}
