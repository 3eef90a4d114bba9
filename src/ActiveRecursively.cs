using UnityEngine;

/// <summary>
/// Sets an object and all its children active or inactive.
/// </summary>
public static class ActiveRecursively
{
	public static void Set(GameObject obj, bool state)
	{
		foreach (Transform child in obj.transform)
		{
			Set(child.gameObject, state);
		}
		obj.SetActive(state);
	}
}
