/*
 * Fills the inherited scroll-popup request before sending it. The text comes from the asset listed
 * for the current language code if that asset is set, and otherwise from the default asset. A
 * tagged title is translated and the flag cleared, so later clicks reuse the translated title.
 */
using System;
using UnityEngine;

public class ButtonViewTextAssetScrollPopup : ButtonViewTextScrollPopup
{
	public TextAsset mAsset;
	public I18NTextAsset[] mI18NAssets;
	
	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			bool hasLocalization = false;
			//look for i18n asset
			if (mI18NAssets != null && mI18NAssets.Length > 0)
			{
				string language = NeoLanguageManager.GetLanguageCode();
				for (int i=0; i<mI18NAssets.Length; i++)
				{
					if (mI18NAssets[i].LanguageCode == language)
					{
						if (mI18NAssets[i].Asset != null)
						{
							mRequest.Text = mI18NAssets[i].Asset.text;
							hasLocalization = true;
						}
						// The first matching code ends the search even if its asset is not set.
						break;
					}
				}
			}
			//if no local, use default
			if (!hasLocalization && mAsset != null)
			{
				mRequest.Text = mAsset.text;
			}
			
			
			if (mRequest.UseTag)
			{
				mRequest.Title = NeoLanguageManager.Get(mRequest.Title);
				mRequest.UseTag = false;
			}
			
			TextScrollPopups.RequestPopup(mRequest);
		}
	}
}

[Serializable]
public class I18NTextAsset
{
	public string LanguageCode;
	public TextAsset Asset;
}
