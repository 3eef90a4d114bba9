/*
 * On enable, deactivates its GameObject unless NeoLanguageManager.UsedLanguage equals mLanguage
 * exactly.
 */
using UnityEngine;

public class LanguageGameObjectActivator : MonoBehaviour
{
    public string mLanguage;

    private void OnEnable()
    {
        if (NeoLanguageManager.UsedLanguage == mLanguage)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
