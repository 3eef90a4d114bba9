/*
 * Shows only the descendant object named after the current language code and hides the other
 * descendants; SetObjectActive toggles that matching object.
 */
using UnityEngine;

public class LanguageObject : MonoBehaviour
{
	protected string mLanguageCode;
	protected Transform[] mChildren;
	
	protected virtual void Awake()
	{
		// This list includes this transform itself and leaves out inactive descendants, so only
		// objects active at Awake are switched.
		mChildren = transform.GetComponentsInChildren<Transform>();
		mLanguageCode = NeoLanguageManager.GetLanguageCode();
		for (int i=0; i<mChildren.Length; i++)
		{
			if(mChildren[i] != transform)
			{
				GameObject child = mChildren[i].gameObject;
				child.SetActive(child.name == mLanguageCode);
			}
		}
	}
	
	public void SetObjectActive(bool state)
	{
		for (int i=0; i<mChildren.Length; i++)
		{
			if(mChildren[i] != transform)
			{
				GameObject child = mChildren[i].gameObject;
				if (child.name == mLanguageCode)
				{
					child.SetActive(state);
				}
			}
		}
	}
}
