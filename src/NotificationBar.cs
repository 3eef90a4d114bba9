/*
 * Shows queued text messages one at a time in a panel, each for its own number of seconds. Notify
 * appends a message and starts the head entry if nothing is showing. The coroutine brings the
 * panel in, waits, drops the head entry and dismisses the panel. A callback registered on the
 * dismiss transition then starts the next entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct Notification
{
	public string message;
	public float seconds;
	public Notification(string message, float seconds)
	{
		this.message = message;
		this.seconds = seconds;
	}
}
public class NotificationBar : MonoBehaviour
{
	private List<Notification> mNotifications;
	private bool mIsNotifying;
	
	public UIPanel mPanel;
	public SoundEffect mSFX;
	public SpriteText mText;
	
	void Awake()
	{
		mNotifications = new List<Notification>();
	}
	
	public void Notify(Notification note)
	{
		mNotifications.Add(note);
		NextNotification();
	}
	
	void NextNotification()
	{
		// The head entry stays in the list while it is shown and is removed only after its time
		// elapses.
		if(mNotifications.Count > 0 && !mIsNotifying)
		{
			mText.Text = mNotifications[0].message;
			mIsNotifying = true;
			StartCoroutine(NotificationRoutine(mNotifications[0].seconds));
		}
	}
	
	/// <summary>
	/// Matches the panel's transition callback signature and ignores both arguments.
	/// </summary>
	void NextNotification(UIPanelBase panel, EZTransition transition)
	{
		NextNotification();
	}
	
	IEnumerator NotificationRoutine(float seconds)
	{
		mPanel.BringIn();
		yield return new WaitForSeconds(seconds);
		mNotifications.RemoveAt(0);
		mPanel.AddTempTransitionDelegate(NextNotification);
		mPanel.Dismiss();
		
		mIsNotifying = false;
	}
}
