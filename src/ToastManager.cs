/*
 * Queues title and message pairs and shows them one by one in a popup: each frame, when the popup
 * is hidden and the queue holds items, the next toast is dequeued and shown. QueueToast reaches
 * the first instance made and drops the toast when none exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToastManager: MonoBehaviour
{
	public Popup mToast;
	public UnityEngine.UI.Text mTitle;
	public UnityEngine.UI.Text mMessage;
	
	#region Static Stuff
	static private ToastManager Local;
	#endregion
	
	private class GameToast
	{
		public string Title;
		public string Message;
	}
	
	private Queue mToastQueue = new Queue(0);
	
	private void Awake()
	{
		if(Local == null)
		{
			Local = this;
		}
	}
	
	public static void QueueToast(string title, string message)
	{
		if (Local == null) return;
		
		GameToast newGameToast = new GameToast();
		newGameToast.Title = title;
		newGameToast.Message = message;
		
		Local.mToastQueue.Enqueue(newGameToast);
	}
	
	private void Update()
	{
		if (!mToast.gameObject.activeSelf && mToastQueue.Count > 0)
		{
			GameToast toastItem = (GameToast) mToastQueue.Dequeue();
			if (toastItem != null)
			{
				PopupManager.PolitePopup(mToast, -10);
				
				mTitle.text = toastItem.Title;
				mMessage.text = toastItem.Message;
			}
		}
	}
}
