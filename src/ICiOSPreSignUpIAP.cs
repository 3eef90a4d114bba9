/*
 * ValidateAllTransactions has an empty body, so calling it does nothing.
 */
using MiniJSON;
using UnityEngine;

public static class ICiOSPreSignUpIAP
{
	public static void ValidateAllTransactions()
	{
	}

}
