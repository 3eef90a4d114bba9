using UnityEngine;

/// <summary>
/// Loads a scene by its index in the build.
/// </summary>
public static class LoadingController
{
	public static void Load(int level)
	{
		Application.LoadLevel(level);
	}
}
