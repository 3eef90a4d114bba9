/*
 * Button action whose input handler is empty, so presses do nothing.
 */
using UnityEngine;

public class ButtonUpdateFacebookSettings : ButtonAction
{	
	public override void InputAction(ref POINTER_INFO ptr)
	{
	}
}
