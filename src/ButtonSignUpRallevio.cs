/*
 * Screen-switch button that runs the inherited OnClick on its matching event; its result, failure
 * and logging handlers are empty.
 */
using UnityEngine;

public class ButtonSignUpRallevio : ButtonSwitchScreen
{
	public ButtonSignUpRallevio ()
	{
		
	}
	
	public override void InputAction(ref POINTER_INFO ptr)
	{	
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			OnClick();
		}
	}
	
	private void HandleNotConnected()
	{
	}
	
	private void OnResult()
	{
	}
	
	private void OnFail(string error)
	{
	}
	
	private static void Log(string message)
	{
	}
}
