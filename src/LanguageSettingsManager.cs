using UnityEngine;

/// <summary>
/// Sets the language chosen in the language choice popup, refreshes the popup's buttons and closes
/// it.
/// </summary>
public class LanguageSettingsManager : MonoBehaviour
{
	public Popup mPopup;

	public static LanguageSettingsManager Local { get; private set; }

	private void Awake()
	{
		if (Local == null)
		{
			Local = this;
		}
	}

	public void SetLanguage(string language)
	{
		NeoLanguageManager.SetLanguage(language);
		LanguageChoicePopup.Chose();
		mPopup.Deactivate();
	}
}
