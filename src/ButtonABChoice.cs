/*
 * Sends this button's configured pointer event to ChoicePopups, choosing option A or B by ChooseA.
 */
using UnityEngine;

public class ButtonABChoice : ButtonAction
{
	public bool ChooseA = false;

	public override void InputAction(ref POINTER_INFO ptr)
    {
        if (ptr.evt == mEvent && ptr.targetObj == mButton)
        {
			if (ChooseA) {
				ChoicePopups.ChooseA ();
			} else {
				ChoicePopups.ChooseB ();
			}
		}
    }
}
