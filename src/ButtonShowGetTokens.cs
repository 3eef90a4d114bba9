/*
 * Button that opens the get-tokens screen and clears the static notification flag. On enable it
 * shows and animates the notification only while that flag is set. Outside iPhone it also shifts
 * its root 1000 units up while the player is logged out.
 */
using UnityEngine;

public class ButtonShowGetTokens : ButtonAction
{
	public AnimatedObject mNotification;
	private Transform mRootObject;
	private Vector3 mOriginalPosition;
	public static bool ShowNotification;
	public static bool FirstTimeNotify = true;
	
	public void OnEnable()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			if (mRootObject == null)
			{
				if (transform.parent != null)
				{
					mRootObject = transform.parent;
				}
				else
				{
					mRootObject = transform;
				}
				mOriginalPosition = mRootObject.localPosition;
			}
			// Resetting first stops repeated enables from stacking the 1000-unit upward shift.
			mRootObject.localPosition = mOriginalPosition;
			if (!AccountHandler.IsLoggedIn)
			{
				mRootObject.localPosition += Vector3.up * 1000;
			}
		}
		
		mNotification.SetActive(ShowNotification);
		
		if (ShowNotification)
		{
			mNotification.PlayAnimation();
		}
	}
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			GetTokensManager.ShowGetTokens();
			mNotification.SetActive(false);
			ShowNotification = false;
		}
	}
}
