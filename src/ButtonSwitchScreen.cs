/*
 * Button that changes the menu screen when its event targets it; subclasses reuse OnClick.
 */
using UnityEngine;

public class ButtonSwitchScreen : ButtonAction
{
	public string mScreenID;
	public bool mOnNextLoad;
	
	
	public bool mCheckOnline;
	public string mOfflineScreenID;
	
	public bool mShowNoMenu;
	public bool mForceChallengesUpdate;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{	
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			OnClick();
		}
	}
	
	protected void OnClick()
	{
		// The offline redirect takes priority. After it, a deferred on-load screen beats hiding
		// all menus, which beats an immediate switch that also turns the play glow off.
		if (mCheckOnline && WebServiceParameters.OnlineAndConnected == false)
		{
			MenuManager.GoToMenuScreen(mOfflineScreenID);
			return;
		}
		if (mOnNextLoad)
		{
			MenuManager.GoToMenuScreenOnLoad(mScreenID);
		}
		else if (mShowNoMenu)
		{
			MenuManager.ShowNoMenu();
		}
		else
		{
			MenuManager.GoToMenuScreen(mScreenID);
			PlayGlow.SetGlowState(false);
		}
	}
}
