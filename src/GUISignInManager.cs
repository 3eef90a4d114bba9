using UnityEngine;

/// <summary>
/// The sign-in screen, opened to link a Facebook account to an existing account's e-mail.
/// </summary>
public class GUISignInManager : MonoBehaviour
{
	public string mSignInScreenID;
	public UnityEngine.UI.Text mEmail;

	private static GUISignInManager Local;
	private static string mLinkEmail = string.Empty;

	private void Awake()
	{
		if (Local == null)
		{
			Local = this;
		}
	}

	private void OnEnable()
	{
		mEmail.text = mLinkEmail;
	}

	public static void EnterToLink(string email)
	{
		mLinkEmail = email;
		if (Local != null)
		{
			MenuManager.GoToMenuScreen(Local.mSignInScreenID);
		}
	}
}
