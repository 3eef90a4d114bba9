/*
 * On Escape, unless a BlockBackToMenu is enabled, shows the configured menu screen and turns off
 * the spinning football.
 */
using UnityEngine;

public class BackToMenu : MonoBehaviour
{
	public string mMenuScreenID;
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (BlockBackToMenu.Block() == false)
			{
				MenuManager.GoToMenuScreen(mMenuScreenID);
				SpinningFootballManager.DisableSpinningFootball();
			}
		}
	}
}
