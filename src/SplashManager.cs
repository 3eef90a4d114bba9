/*
 * Runs the start-up handshake with the server and sends the player to the main menu, either online
 * or offline. Each Init or Retry raises the spinner count once, and the result lowers it once,
 * either in GoOnline or in HandleInitializeError. Failures show a popup whose choices lead to
 * GoOffline or Retry. The handshake runs again whenever the app resumes.
 */
using UnityEngine;

public class SplashManager : MonoBehaviour
{
	public Popup mWrongVersionPopup;
	public string mMainMenuID;
	public ChoicePopups.ChoicePopupRequest mNoInternetRequest;
	public ChoicePopups.ChoicePopupRequest mNoServerRequest;
	
	private static SplashManager Local;
	
	/// <summary>
	/// Only the first instance becomes Local, the one GoOfflineS acts on.
	/// </summary>
	private void Awake()
	{
		if(Local == null)
		{
			Local = this;
		}
	}
	
	bool justLoaded;
	
	void OnLevelWasLoaded(int level)
	{
		justLoaded = true;
	}
	
	private void OnEnable()
	{
		Invoke("Init", .1f);
	}
	
	public void Init()
	{
		// Skips the server only when all four hold: no network, not online, no session, and a
		// scene was just loaded. Otherwise the handshake runs.
		if(Application.internetReachability == NetworkReachability.NotReachable
			&& !WebServiceParameters.Online && string.IsNullOrEmpty(GameplayHooks.SessionID()) && justLoaded)
		{
			justLoaded = false;
			GoOffline();
			return;
		}
		justLoaded = false;
		
		SpinningFootballManager.IncreaseSpinningFootball();
		WebServices.InitializeGame().OnCompleteEvent += OnInitializeDone;
		
		
		mNoInternetRequest.A_Choice = GoOffline;
		mNoInternetRequest.B_Choice = Retry;
		mNoServerRequest.A_Choice = GoOffline;
		mNoServerRequest.B_Choice = Retry;
	}
	
	void OnInitializeDone(WebResult result)
	{
		if(!result.Success)
		{
			HandleInitializeError(result);
			
			return;
		}
		
		
		// A BlockedModules entry, when present and non-null, is handed to the kill switch before
		// going online.
		if(result.Data.ContainsKey("BlockedModules"))
		{
			var blockedModules = (System.Collections.Generic.List<object>)result.Data["BlockedModules"];
			if(blockedModules != null)
			{
				KillSwitch.SetKillList(blockedModules);
			}
		}
		
		GoOnline();
	}
	
	void HandleInitializeError(WebResult result)
	{
		SpinningFootballManager.DecreaseSpinningFootball();
		// Without a Result field, the error is treated as a connection or server problem, chosen
		// by the current reachability.
		if(result.Data == null || !result.Data.ContainsKey("Result"))
		{
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				ChoicePopups.RequestPopup(mNoInternetRequest);
			}
			else
			{
				Debug.Log("Error: " + result.Error);
				ChoicePopups.RequestPopup(mNoServerRequest);
			}
			return;
		}
		
		if(result.Data["Result"].ToString() == "IncorrectVersionId")
		{
			PopupManager.PolitePopup(mWrongVersionPopup);
			GoWrongVersion();
		}
		else if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			ChoicePopups.RequestPopup(mNoInternetRequest);
		}
		else
		{
			ChoicePopups.RequestPopup(mNoServerRequest);
		}
	}
	
	void GoOnline()
	{
		SpinningFootballManager.DecreaseSpinningFootball();
		WebServiceParameters.Online = true;

		SupporterTitleHandler.UpdateRequest();
		ICPlayerManager.WakeUp();
		ShopItemHandler.Initialize();
		Wallet.UpdateRequest();
		ICInAppPurchase.Initialize();
		
		MenuManager.ShowOnLoadScreen(mMainMenuID);
	}

    public static void GoOfflineS()
    {
        if (Local != null) { Local.GoOffline();  }
    }
	
	public void GoOffline()
	{
		WebServiceParameters.Online = false;
		
		MenuManager.ShowOnLoadScreen(mMainMenuID);
	}
	
	void GoWrongVersion()
	{
	}
	
	public void Retry()
	{
		SpinningFootballManager.IncreaseSpinningFootball();
		WebServices.InitializeGame().OnCompleteEvent += OnInitializeDone;
	}
	
	/// <summary>
	/// Runs on resume only: it returns to the main menu screen and runs Init again.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			return;
		}
		
		MenuManager.GoToMenuScreen("_02MainMenu");
		Init();
	}
}
