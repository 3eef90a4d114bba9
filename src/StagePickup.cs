/*
 * Base for pickups that caches the game object and the player tag.
 */
using UnityEngine;

public class StagePickup : MonoBehaviour 
{
	protected const string mPlayerTag = "Player";
	
	protected GameObject mGO;
	
	protected virtual void Start()
	{
		mGO = gameObject;
	}
}
