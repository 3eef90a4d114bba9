using UnityEngine;

/// <summary>
/// One language's button in the language choice popup; its name is the language code, and a tap
/// asks the manager to use its language.
/// </summary>
public class LanguageSettingButton : ButtonAction
{
	public GameObject mSelectedObject;

	private LanguageSettingsManager mManager;
	private string mLanguage;

	public void Initiate(LanguageSettingsManager manager, int index, bool selected)
	{
		mManager = manager;
		UpdateState(selected);
	}

	public void SetLanguage(string language)
	{
		mLanguage = language;
		name = NeoLanguageManager.GetLanguageCode(language);
	}

	public void UpdateState(bool selected)
	{
		mSelectedObject.SetActive(selected);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton && mManager != null)
		{
			mManager.SetLanguage(mLanguage);
		}
	}
}
