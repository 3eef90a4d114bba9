/*
 * Every five seconds while enabled, starting at once, hides all four buttons and then shows one.
 * The profile button shows when online and logged in, the sign-up button when online otherwise,
 * and the go-online button when offline.
 */
using UnityEngine;

public class SignUpButtonManager : MonoBehaviour
{
	public GameObject SignUpButton;
	public GameObject ProfileButton;
	public GameObject GoOnlineButton;
	public GameObject GameCenterButton;
	
	private void OnEnable()
	{
		InvokeRepeating("UpdateButtons", 0, 5);
	}
	
	private void OnDisable()
	{
		CancelInvoke("UpdateButtons");
	}
	
	public void UpdateButtons()
	{
		SignUpButton.SetActive(false);
		ProfileButton.SetActive(false);
		GoOnlineButton.SetActive(false);
		GameCenterButton.SetActive(false);

		if(WebServiceParameters.Online)
		{
			if(AccountHandler.IsLoggedIn)
			{
				ProfileButton.SetActive(true);
			}
			else
			{
				SignUpButton.SetActive(true);
			}
		}
		else
		{
			GoOnlineButton.SetActive(true);
		}
	}
}
