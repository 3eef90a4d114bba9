/*
 * Writes the localized text for a tag into whichever SpriteText, TextMesh or UI Text is on this
 * object, then refits the font. Enabled instances are tracked in a static list, and language
 * changes refresh them through UpdateAllTexts.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextGetTag : MonoBehaviour
{
	public string mTag;
	
	private SpriteText mText;
	private TextMesh mTextMesh;
	private FitSpriteTextFontSize mTextFitting;
	private UnityEngine.UI.Text mUIText;
	
	void Start()
	{
		// OnEnable runs before Start, so the first UpdateText has no fitter cached and skips
		// fitting until this call.
		mTextFitting = GetComponent<FitSpriteTextFontSize>();
		if (mTextFitting != null)
		{
			mTextFitting.FitText();
		}
	}
	
	static List<TextGetTag> mActiveTexts = null;
	void OnEnable()
	{
		if (mActiveTexts == null)
		{
			mActiveTexts = new List<TextGetTag>();
			// Subscribing only when the list is first created keeps the handler from being added
			// more than once.
			NeoLanguageManager.OnChangeLanguage += UpdateAllTexts;
		}
		mActiveTexts.Add(this);
		
		UpdateText();
	}
	void OnDisable()
	{
		mActiveTexts.Remove(this);
	}
	
	void UpdateText()
	{
		string text = NeoLanguageManager.Get(GetTag());
		
		if (mText == null)
		{
			mText = GetComponent<SpriteText>();
		}
		if (mText != null)
		{
			mText.Text = text;
		}
		
		if (mTextMesh == null)
		{
			mTextMesh = GetComponent<TextMesh>();
		}
		if (mTextMesh != null)
		{
			mTextMesh.text = text;
		}
		
		if (mUIText == null)
		{
			mUIText = GetComponent<UnityEngine.UI.Text>();
		}
		if (mUIText != null)
		{
			mUIText.text = text;
		}
		
		if (mTextFitting != null)
		{
			mTextFitting.FitText();
		}
	}
	
	protected virtual string GetTag()
	{
		return mTag;
	}
	
	public static void UpdateAllTexts()
	{
		if (mActiveTexts == null) {return;}
		
		for (int i=0; i<mActiveTexts.Count; i++)
		{
			if (mActiveTexts[i] != null)
			{
				mActiveTexts[i].UpdateText();
			}
		}
		FitSpriteTextFontSize.FitAllTexts();
	}
}
