/*
 * Sends its configured scroll-text popup request when its event targets this button.
 */
using UnityEngine;

public class ButtonViewTextScrollPopup : ButtonAction
{
	public TextScrollPopups.ScrollTextPopupRequest mRequest;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			TextScrollPopups.RequestPopup(mRequest);
		}
	}
}
