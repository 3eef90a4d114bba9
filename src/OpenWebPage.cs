/*
 * Opens a web page when the configured event hits this button, using mURLChinese when the current
 * language is "zh" and mURL otherwise.
 */
using UnityEngine;

public class OpenWebPage : ButtonAction
{
	public string mURL;
	public string mURLChinese;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			if(NeoLanguageManager.UsedLanguage == "zh")
			{
				Application.OpenURL(mURLChinese);
			}
			else
			{
				Application.OpenURL(mURL);
			}
		}
	}
}
