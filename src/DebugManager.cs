using UnityEngine;

/// <summary>
/// Debug log with an optional tag.
/// </summary>
public static class DebugManager
{
	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void Log(string tag, string message)
	{
		Debug.Log("[" + tag + "] " + message);
	}
}
