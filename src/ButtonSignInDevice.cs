/*
 * Overrides the screen-switch input handling with an empty handler, so input triggers no screen
 * change.
 */
using UnityEngine;

public class ButtonSignInDevice : ButtonSwitchScreen
{

	public ButtonSignInDevice ()
	{		
	}
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		
	}
	
	private void HandleNotSignedIn(ref POINTER_INFO ptr)
	{
		
	}
	
	
	
	private void SignInDevice()
	{
		
	}
}
