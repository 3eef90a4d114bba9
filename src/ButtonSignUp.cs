/*
 * Adds nothing to ButtonAction apart from an empty constructor.
 */
using UnityEngine;

public class ButtonSignUp : ButtonAction
{
	public ButtonSignUp ()
	{	
		
	}
}
