/*
 * Raises OnMenuSceneLoaded whenever the scene at build index 0 finishes loading.
 */
using System;
using UnityEngine;

public class ICIAPBehaviour : MonoBehaviour
{
	public event Action OnMenuSceneLoaded;
	
	private void OnLevelWasLoaded(int level)
	{
		if(level == 0 && OnMenuSceneLoaded != null)
		{
			OnMenuSceneLoaded();
		}
	}
}
