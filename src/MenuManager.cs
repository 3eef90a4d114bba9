/*
 * Singleton that shows one menu screen at a time by ID; its static calls do nothing while no
 * instance exists, which IsInMenu reports. Start shows the default screen or hides all of them.
 * GoToMenuScreenOnLoad only records an ID, which ShowOnLoadScreen later tries before its fallback.
 * ShowScreen activates the screen at an index and deactivates the rest, so -1 hides every screen.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuScreen
{
	public string screenID;
	public GameObject screenObject;
}

public class MenuManager : MonoBehaviour
{
	public string mDefaultScreen;
	public MenuScreen[] mScreens;
	
	#region static functions
	public static bool IsInMenu
	{
		get
		{
			return Local != null;
		}
	}
	private static MenuManager Local;
	/// <summary>
	/// Unity's null check reports a destroyed manager as null, so a later manager can take over
	/// Local once the first is destroyed.
	/// </summary>
	private void Awake()
	{
		if(Local == null)
		{
			Local = this;
        }
		else
		{
			Destroy(gameObject);
        }
	}
	private void Start()
	{
	    for(int i=0;i<mScreens.Length;i++)
		{
			if(mScreens[i].screenID == mDefaultScreen)
			{	
				ShowScreen(i);
				return;
			}
		}
		ShowNoMenu();
	}
	
	
    private static string showScreenOnLoad = null;
	public static void ShowOnLoadScreen(string fallback)
	{
		if (Local == null) {return;}
				
		// With duplicate IDs the first matching screen wins. The on-load ID is tried before the
		// fallback, and if neither matches nothing changes.
		for (int i=0; i<Local.mScreens.Length; i++)
		{
			if(Local.mScreens[i].screenID == showScreenOnLoad)
			{
				Local.ShowScreen(i);
				return;
			}
		}
        for (int i = 0; i < Local.mScreens.Length; i++)
        {
            if (Local.mScreens[i].screenID == fallback)
            {
                Local.ShowScreen(i);
                return;
            }
        }
	}
	
	public static void GoToMenuScreen(string menuScreenID)
	{
		if (Local == null) {return;}
		for (int i=0; i<Local.mScreens.Length; i++)
		{
			if(Local.mScreens[i].screenID == menuScreenID)
			{
				Local.ShowScreen(i);
				return;
			}
		}
	}

	public static void ShowNoMenu()
	{
		if (Local == null) {
			return;
		}
        
		Local.ShowScreen (-1);
	}
	public static void GoToMenuScreenOnLoad(string menuScreenID)
	{
		showScreenOnLoad = menuScreenID;
	}
    
	private void ShowScreen(int index)
	{
		for (int i=0; i<mScreens.Length; i++)
		{
			if (mScreens[i].screenObject != null)
			{
				mScreens[i].screenObject.SetActive(i == index);
			}
		}
        
	}
    
    public static bool IsScreenActive(string menuScreenID)
    {
        if (Local == null) { return false; }
        for (int i = 0; i < Local.mScreens.Length; i++)
        {
            if (Local.mScreens[i].screenID == menuScreenID)
            {
                return Local.mScreens[i].screenObject.activeInHierarchy;
            }
        }
        return false;
    }
	#endregion
}
