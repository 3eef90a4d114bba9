/*
 * Asks the web service to start the selected challenge and polls the result each frame in Update.
 * Without login or a challenge ID it stores a local WebResult instead of sending a request. Once a
 * result is done it lowers the spinner count, then shows the wrong-version popup on failure or
 * stores the form and session ID on success.
 */
using UnityEngine;

public class ButtonStartGame : ButtonAction
{
	private WebResult mWebRequest;
	public Player TEMP_PLAYER;
	public Popup mWrongVersion;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			PerformRequest();
		}
	}
	
	private void PerformRequest()
	{
		if (!AccountHandler.IsLoggedIn)
		{
			mWebRequest = new WebResult("NoTokenID");
			return;
		}
		if (string.IsNullOrEmpty(WebServiceParameters.CurrentlySelectedChallengeID))
		{
			mWebRequest = new WebResult("NoChallengeID");
			return;
		}

		mWebRequest = WebServices.StartGame(WebServiceParameters.CurrentlySelectedChallengeID);
		SpinningFootballManager.IncreaseSpinningFootball();
	}
	
	private void Update()
	{
		if (mWebRequest == null) {return;}
		if (mWebRequest.IsDone == false) {return;}
		
		SpinningFootballManager.DecreaseSpinningFootball();
		
		if (mWebRequest.Success == false)
		{
			HandleError();
			mWebRequest = null;
			return;
		}

		// Form can come back as a whole or a fractional number, so the cast follows its runtime
		// type.
		if (mWebRequest.Data["Form"].GetType() == typeof(long))
		{
			long form = (long)mWebRequest.Data["Form"];
			WebServiceParameters.Form = form;
		}
		else
		{
			WebServiceParameters.Form = (double)mWebRequest.Data["Form"];
		}
		WebServiceParameters.SessionID = (string)mWebRequest.Data["SessionId"];
		mWebRequest = null;
	}

	private void HandleError()
	{
		PopupManager.PolitePopup(mWrongVersion);
	}
}
