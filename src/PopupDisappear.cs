/*
 * Reports its popup as gone to PopupManager, which drops it from its lists and hides it.
 */
using UnityEngine;

public class PopupDisappear : MonoBehaviour
{
	public Popup mPopup;
	void PopupDisappears()
	{
		PopupManager.PopupDisappeared(mPopup);
	}
}
