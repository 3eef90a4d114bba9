/*
 * Each time it is enabled, gives the renderer the material whose name ends in an underscore plus
 * the current language; with several matches the last one wins.
 */
using UnityEngine;

public class LanguageMaterialSwitch : MonoBehaviour 
{
	public Material[] mMaterials;
	Renderer mRenderer;

	void OnEnable()
	{
		if (mRenderer == null)
		{
			mRenderer = GetComponent<Renderer>();
		}
		
		for (int i = 0; i < mMaterials.Length; i++)
		{
			if (mMaterials[i].name.EndsWith("_" + NeoLanguageManager.UsedLanguage))
			{
				mRenderer.material = mMaterials[i];
			}
		}
	}
}
