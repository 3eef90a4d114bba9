/*
 * Gives the constant name of an enum value, or null if no constant matches.
 */
using System;
using UnityEngine;

public static class Toolbox
{
	public static string GetCurrentEnumState(Enum enumeration)
	{
		return Enum.GetName(enumeration.GetType(), enumeration);
	}
}
