/*
 * Base for on-screen popups. Each instance adds itself to a shared static array on Awake, leaves
 * it on destroy, and starts hidden. Activate and Deactivate only rewind and replay their assigned
 * clips; switching the object on and off is left to PopupManager.
 */
using UnityEngine;

/// <summary>
/// Universal handling for a popup to show on screen
/// </summary>
public class Popup : MonoBehaviour
{ 
	public AnimationClip mActivateAnimation, mDeactivateAnimation;
	private Animation mAnimation;
	public GameObject mGO{ get; private set;}
	
	//List of all existing popups
	private static Popup[] instances;
	
	#region MonoBehaviour overrides
	
	public virtual void Awake()
	{ 
		if(instances == null)
		{
			instances = new Popup[0];
		}
		mGO = gameObject;
		AddMe();
		// Uses the legacy component shortcut. With no Animation component, both clips are skipped.
		mAnimation = animation;
		mGO.SetActive(false);
	}
	
	public virtual void OnDestroy()
	{
		RemoveMe();
	}
	
	protected void AddMe()
	{
		ArrayHelper.AddObjectToArray(this, instances, out instances);
	}
	
	protected void RemoveMe()
	{
		ArrayHelper.RemoveObjectFromArray(this, instances, out instances);
	}
	
	#endregion
	
	public virtual void Activate()
	{
		if(mAnimation != null && mActivateAnimation != null)
		{
			// Rewinding first restarts the clip even when it is already playing.
			mAnimation.Rewind(mActivateAnimation.name);
			mAnimation.Play(mActivateAnimation.name);
		}
	}
	public virtual void Deactivate()
	{
		if(mAnimation != null && mDeactivateAnimation != null)
		{
			mAnimation.Rewind(mDeactivateAnimation.name);
			mAnimation.Play(mDeactivateAnimation.name);
		}
	}
}
