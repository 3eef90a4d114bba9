using System;
using UnityEngine;

/// <summary>
/// The locker room's buy button: shows the cost and whether it is affordable. A tap on an
/// affordable cost asks for confirmation, then raises PurchaseEvent.
/// </summary>
public class ButtonPurchase : ButtonAction
{
	public SpriteText mCostText;
	public GameObject mAffordableObject;
	public GameObject mNotAffordableObject;

	public event Action PurchaseEvent;

	private int mCost;
	private bool mCanAfford;

	public void Initialize(int cost)
	{
		UpdateAppearance(cost, Wallet.Credits >= cost);
	}

	public void UpdateAppearance(int cost, bool canAfford)
	{
		mCost = cost;
		mCanAfford = canAfford;
		mCostText.Text = cost.ToString();
		mAffordableObject.SetActive(canAfford);
		mNotAffordableObject.SetActive(!canAfford);
	}

	public void SetActive(bool state)
	{
		gameObject.SetActive(state);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton && mCanAfford)
		{
			ChoicePopups.LaunchBuyConfirmPopup(Purchase, mCost.ToString());
		}
	}

	private void Purchase()
	{
		if (PurchaseEvent != null)
		{
			PurchaseEvent();
		}
	}
}
