/// <summary>
/// Button that calls VictoryPopup.QueryVictories with true when its configured event targets it.
/// </summary>
public class ButtonVictoryPopup : ButtonAction
{
	public void OnEnable()
	{
		gameObject.SetActive(false);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			VictoryPopup.QueryVictories(true);
		}
	}
}
