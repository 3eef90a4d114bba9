using UnityEngine;

/// <summary>
/// A token pack row's button; a tap selects its pack in the token shop.
/// </summary>
public class ButtonSelectTokenPurchase : ButtonAction
{
	[HideInInspector]
	public Purchasable mIAP;

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			GetTokensManager.Select(this);
		}
	}
}
