/*
 * Shrinks a SpriteText's character size so its text fits the width reserved for it, never above
 * the size it had on its first valid enable and never below 1. Enabled instances register in a
 * static list so FitAllTexts can refit them all. On enable, a fit runs one frame later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FitSpriteTextFontSize : MonoBehaviour
{
	SpriteText mSpriteText;
	float mLineSpacing = 0.56f;
	
	const float mMinSize = 1;
	/// <summary>
	/// -1.33 is a marker meaning the maximum size has not yet been taken from the text.
	/// </summary>
	float mMaxSize = -1.33f;
	
	private static List<FitSpriteTextFontSize> mInstances = new List<FitSpriteTextFontSize>();
	
	void OnEnable()
	{
		mInstances.Add(this);
		if(mSpriteText == null)
		{
			mSpriteText = GetComponent<SpriteText>();
		}
		
		if(mSpriteText == null || mSpriteText.maxWidth <= 0)
		{
			return;
		}
		
		if(mMaxSize == -1.33f)
		{
			mMaxSize = mSpriteText.characterSize;
		}
		StartCoroutine(DelayedFitText());
	}
	
	void OnDisable()
	{
		mInstances.Remove(this);
	}
	
	public static void FitAllTexts()
	{
		for(int i = 0; i < mInstances.Count; ++i)
		{
			mInstances[i].FitText();
		}
	}
	
	private IEnumerator DelayedFitText()
	{
		yield return null;
		FitText();
	}
	
	public void FitText()
	{
		if(mSpriteText == null)
		{
			mSpriteText = GetComponent<SpriteText>();
		}
		// Nothing to fit until an enable with a valid text has captured the maximum size.
		if(mSpriteText == null || mMaxSize == -1.33f)
		{
			return;
		}
		
		if(mSpriteText.multiline)
		{
			mSpriteText.SetCharacterSize(mMinSize);
			mSpriteText.SetLineSpacing(mLineSpacing);
			float width = mSpriteText.GetWidth(mSpriteText.Text);
			float reservedWidth = mSpriteText.maxWidth;
			
			// The line count at the smallest size sets the width budget. For example, maxWidth 10
			// over 2 lines gives 20, and a width of 30 at size 3 gives 3 × 20/30 − 0.001 ≈ 1.999.
			int lines_was = mSpriteText.GetDisplayLineCount();
			mSpriteText.SetCharacterSize(mMaxSize);
			
			
			width = mSpriteText.GetWidth(mSpriteText.Text);
			reservedWidth *= lines_was;
			
			if(width > reservedWidth)
			{
				float ratio = width > 0 ? reservedWidth / width : 1;
				mSpriteText.SetCharacterSize(Mathf.Clamp(mMaxSize * ratio - 0.001f, mMinSize, mMaxSize));
			}
			
			// If the shrunk text still wraps onto more lines than it did at the minimum size, fall
			// back to the minimum.
			if(mSpriteText.GetDisplayLineCount() > lines_was)
			{
				mSpriteText.SetCharacterSize(mMinSize);
			}
		}
		else
		{
			mSpriteText.SetCharacterSize(mMaxSize);
			mSpriteText.SetLineSpacing(mLineSpacing);
			float width = mSpriteText.GetWidth(mSpriteText.Text);
			float reservedWidth = mSpriteText.maxWidth;
			
			if(width > reservedWidth)
			{
				float ratio = width > 0 ? reservedWidth / width : 1;
				mSpriteText.mIgnoreTruncation = true;
				mSpriteText.SetCharacterSize(Mathf.Clamp(mMaxSize * ratio - 0.01f, mMinSize, mMaxSize));
				mSpriteText.Text = mSpriteText.Text;
			}
		}
	}
}
