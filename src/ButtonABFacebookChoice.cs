/*
 * Holds a ChooseA flag, but its InputAction override acts on no pointer event.
 */
using UnityEngine;

public class ButtonABFacebookChoice : ButtonAction
{
	public bool ChooseA = false;
	
	public override void InputAction(ref POINTER_INFO ptr)
    {
		
	}
}
