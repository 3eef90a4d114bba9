/*
 * Keeps mLights off until a collider whose tag is in mInteractWithTags enters this trigger, and
 * turns them off again when such a collider exits.
 */
using UnityEngine;

public class DynamicDirectionalLight : MonoBehaviour 
{
	public Light[] mLights = null;
	public string[] mInteractWithTags;
	private BoxCollider mCollider = null;
	

	// Use this for initialization
	void Awake () 
	{
		mCollider = GetComponent<BoxCollider>();
		if(mCollider == null)
		{
			Debug.LogError("Couldn't find a Collider component! Did you forget to add one?");	
		}
		
		foreach(Light light in mLights)
		{
			light.enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider other)
	{		
		HandleCollision(other, true);		
	}
	
	void OnTriggerExit(Collider other)
	{
		HandleCollision(other, false);		
	}
	
	void HandleCollision(Collider other, bool enable)
	{	
		 
		// The first matching tag decides; with several tagged colliders inside, the first exit
		// turns all lights off.
		foreach(string tag in mInteractWithTags)
		{
			if(other.CompareTag(tag))
			{
				foreach(Light light in mLights)
				{
					light.enabled = enable;
				}
				return;
			}
		}
		return;
	}
}
