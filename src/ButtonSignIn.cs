/*
 * Adds nothing to ButtonAction besides an empty constructor.
 */
using UnityEngine;

public class ButtonSignIn : ButtonAction
{

	public ButtonSignIn ()
	{	
	}
}
