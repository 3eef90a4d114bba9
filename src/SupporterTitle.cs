/*
 * Pairs a localization key for a title with the score that earns it; the name is looked up on
 * every read.
 */
using UnityEngine;


public class SupporterTitle
{
	public string mNameTag;
	public string mName
	{
		get
		{
			return NeoLanguageManager.Get( mNameTag );
		}
	}
	
	public double mScore;
	
	public SupporterTitle( string name, double score )
	{
		mNameTag = name;
		mScore = score;
	}
}
