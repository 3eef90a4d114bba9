using UnityEngine;

/// <summary>
/// A round tab on a challenge card; a tap selects its round on the card.
/// </summary>
public class RoundButton : ButtonAction
{
	public enum RoundButtonState { OFF, NORMAL, ACTIVE }

	public GameObject mNormalObject;
	public GameObject mActiveObject;
	public GameObject mRoundOverObject;

	public int Index { get; set; }
	public RoundButtonState State { get; private set; }

	/// <summary>
	/// OFF hides a tab the challenge has no round for; the other states only change its look.
	/// </summary>
	public void SetState(RoundButtonState state)
	{
		State = state;
		if (state == RoundButtonState.OFF)
		{
			SetActive(false);
		}
		mNormalObject.SetActive(state == RoundButtonState.NORMAL);
		mActiveObject.SetActive(state == RoundButtonState.ACTIVE);
	}

	public void SetActive(bool state)
	{
		gameObject.SetActive(state);
	}

	public void SetRoundOver(bool over)
	{
		mRoundOverObject.SetActive(over);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			GetComponentInParent<ICChallengeTemplate>().RoundButtonSelect(this);
		}
	}
}
