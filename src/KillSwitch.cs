using System.Collections.Generic;

/// <summary>
/// Keeps the names of the modules the server blocks.
/// </summary>
public static class KillSwitch
{
	private static List<string> mKillList = new List<string>();

	public static void SetKillList(List<object> killList)
	{
		mKillList = killList.ConvertAll(o => o.ToString());
	}
}
