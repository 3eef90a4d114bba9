/*
 * Opens a popup on its event. It either queues the popup politely with an importance, 10000 by
 * default, or shows it directly.
 */
using UnityEngine;

public class ButtonViewPopup : ButtonAction
{
	public Popup mPopup;
	public bool mPolite;
	public int mImportance = 10000;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			if (mPolite)
			{
				PopupManager.PolitePopup(mPopup, mImportance);
			}
			else
			{
				PopupManager.ViewPopup(mPopup);
			}
		}
	}
}
