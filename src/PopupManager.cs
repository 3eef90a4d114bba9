/*
 * A single instance tracks visible popups and the shared background across scene loads. ViewPopup
 * places a popup at a given position. PolitePopup keeps popups in a priority-sorted dictionary and
 * stacks them along the forward axis in key order. The background turns on when the first popup of
 * either kind appears, and off when PopupDisappeared or a scene load leaves both sets empty.
 * PopupDisappeared is the only place that removes a popup and deactivates its object.
 */
using UnityEngine;
using System.Collections.ObjectModel;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
	
	private Collection<Popup> mViewPopups;
	private SortedDictionary<int, Popup> mSortedPopups;
	 
	private static PopupManager Instance;
	
	/// <summary>
	/// Priority used by the one-argument PolitePopup, far above the 25 that ChoicePopups passes.
	/// </summary>
	private int mDefaultPriority = 10000;
	
	public Transform PopupViewPosition;
	
	public GameObject PopupBackground;
	public NotificationBar NotifiBar;
	
	void Awake()
	{
		if(Instance == null)
		{ 
			Instance = this;
			// Kept across scene loads. A duplicate arriving with a later scene destroys itself, so
			// the first manager stays.
			DontDestroyOnLoad(gameObject);
			mViewPopups = new Collection<Popup>();
			mSortedPopups = new SortedDictionary<int, Popup>();
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Views a popup in a normal manner, in case you don't want
	/// it to move with other popup ordering schemes.
	/// </summary>
	/// <param name="popup">
	/// Popup.
	/// </param>
	public static void ViewPopup(Popup popup)
	{
		if(Instance == null)
		{
			return;
		}
		if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
		{
			return;
		}
		ViewPopup(popup, Instance.PopupViewPosition.position);
	}
	
	/// <summary>
	/// Views a popup at a specific position.
	/// </summary>
	/// <param name="popup">
	/// Popup.
	/// </param>
	/// <param name="position">
	/// Position.
	/// </param>
	public static void ViewPopup(Popup popup, Vector3 position)
	{ 
		if(Instance == null)
		{
			return;
		}
		if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
		{
			return;
		} 
		// Checked before adding, so the background comes up only for the first popup on screen.
		if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
		{ 
			BringInBackground();
		}
		// A popup already listed is neither moved nor reactivated.
		if(!Instance.mViewPopups.Contains(popup)) 
		{ 
			Instance.mViewPopups.Add(popup);
			popup.transform.position = position;
			popup.mGO.SetActive(true);
			popup.Activate();
		}
	}
	
	/// <summary>
	/// Views a popup in a polite way - it will sort the
	/// popup with the rest of the given priority
	/// </summary>
	/// <param name="popup">
	/// Popup.
	/// </param>
	/// <param name="importance">
	/// Importance.
	/// </param>
	public static void PolitePopup(Popup popup, int importance)
	{
		
		if(Instance == null)
		{ 
			return;
		}
		if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
		{
			return;
		}
		if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
		{ 
			BringInBackground();
		}
		// A popup already in the sorted set stays where it is, and its new importance is ignored.
		if(!Instance.mSortedPopups.ContainsValue(popup))
		{
			int dictKey = importance;
			// Equal importances never overwrite: the key is bumped to the next free one. Example:
			// importance 25 with keys 25 and 26 taken is stored at 27, after both.
			while(Instance.mSortedPopups.ContainsKey(dictKey))
			{
				dictKey++;
			}
			Instance.mSortedPopups[dictKey] = popup;
			Instance.SortPolitePopupsPhysically();

			popup.mGO.SetActive(true);
			popup.Activate();
		}
	}
	
	public static void PolitePopup(Popup popup)
	{ 
		if(Instance == null)
		{
			return;
		}
		if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
		{
			return;
		}
		PolitePopup(popup, Instance.mDefaultPriority);
	}
	
	private void SortPolitePopupsPhysically()
	{
		int nextPos = 0;
		// SortedDictionary enumerates by ascending key. The lowest key sits at PopupViewPosition
		// and each next popup sits 30 units further along Vector3.forward; null entries take no
		// slot. Example: keys 25, 27 and 10000 get offsets 0, 30 and 60.
		foreach(Popup p in mSortedPopups.Values)
		{
			if(p != null)
			{
				p.transform.position = Instance.PopupViewPosition.position + (Vector3.forward * 30.0f * nextPos);
				nextPos++;
			}
		}
	}
	
	public static void SendNotification(string message, float seconds)
	{
		// The notification bar queues the message behind any message already showing.
		Instance.NotifiBar.Notify(new Notification(message, seconds));
	}
	
	/// <summary>
	/// Called when the popup screen is called for a popup to disappear
	/// </summary>
	/// <param name="popup">
	/// Popup.
	/// </param>
	public static void PopupDisappeared(Popup popup)
	{
		if(Instance == null)
		{
			return;
		}
		if(Instance.mViewPopups == null || Instance.mSortedPopups == null)
		{
			return;
		}
		 
		if(Instance.mViewPopups.Contains(popup))
		{
			Instance.mViewPopups.Remove (popup);
		}
		
		if(Instance.mSortedPopups.ContainsValue(popup))
		{
			SortedDictionary<int, Popup>.KeyCollection keyColl = Instance.mSortedPopups.Keys; 
			// The loop breaks right after removing, because changing the dictionary during
			// enumeration invalidates the enumerator.
			foreach(int i in keyColl)
			{
				if(Instance.mSortedPopups[i] == popup)
				{
					Instance.mSortedPopups.Remove (i);
					break;
				}
			} 
		} 
		// The remaining popups close up the gap the removed one left.
		Instance.SortPolitePopupsPhysically();

		if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
		{ 
			DismissBackground();
		}
		// The object is hidden only after the bookkeeping. ChoicePopups.Update waits on this
		// inactive state before showing its next request.
		popup.mGO.SetActive(false);
	}
	
	void OnLevelWasLoaded(int level)
	{
		if(mViewPopups == null || mSortedPopups == null)
		{ 
			return;
		}
		// Null entries are dropped so they neither keep the background up nor take a stacking
		// slot.
		Instance.RemoveNullPopups();
		Instance.SortPolitePopupsPhysically();

		if(Instance.mViewPopups.Count < 1 && Instance.mSortedPopups.Count < 1)
		{ 
			DismissBackground();
		}
	}

	void RemoveNullPopups()
	{
		if(mViewPopups == null || mSortedPopups == null)
		{
			return;
		}
		while(mViewPopups.Contains(null))
		{ 
			mViewPopups.Remove(null);
		}

		// Removes one null entry per pass and restarts the key enumeration each time, until none
		// remain.
		while(mSortedPopups.ContainsValue(null))
		{
			SortedDictionary<int, Popup>.KeyCollection keyColl = Instance.mSortedPopups.Keys; 
			foreach(int i in keyColl)
			{
				if(Instance.mSortedPopups[i] == null)
				{
					Instance.mSortedPopups.Remove (i);
					break;
				}
			} 
		}
	}
 
	/// <summary>
	/// Public so that ChoicePopups can raise the background as soon as a request is queued, before
	/// any popup is shown.
	/// </summary>
	public static void BringInBackground()
	{
		Instance.PopupBackground.SetActive(true);
	}
	
	public static void DismissBackground()
	{
		Instance.PopupBackground.SetActive(false);
	} 
}
