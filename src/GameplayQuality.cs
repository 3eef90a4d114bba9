/*
 * Holds two user-selectable quality levels, effects and resolution, backed by PlayerPrefs. Each
 * getter reads its key the first time it is used, with High as the default, and then serves the
 * cached value; each setter updates the cache and writes the key at once. The boolean helpers
 * compare against High or Low, so a middle level makes both false.
 */
using UnityEngine;

public class GameplayQuality : MonoBehaviour 
{
	/// <summary>
	/// Only a placeholder until the first read replaces it with the stored value.
	/// </summary>
	static GameplayQualityLevel mEffectQuality = 0;
	static bool mLoadedEffectQuality = false;
	public static GameplayQualityLevel EffectQuality
	{
		get
		{
			if (!mLoadedEffectQuality) 
			{
				mEffectQuality = (GameplayQualityLevel)PlayerPrefs.GetInt("EffectQuality", (int)GameplayQualityLevel.High);
				mLoadedEffectQuality = true;
			}
			return mEffectQuality;
		}
		set 
		{ 
			// Assigning also marks nothing as loaded; a later first read still loads from
			// PlayerPrefs, which already holds this value.
			mEffectQuality = value;
			PlayerPrefs.SetInt("EffectQuality", (int)mEffectQuality);
		}
	}

	public static bool EffectIsHigh
	{
		get
		{
			return EffectQuality == GameplayQualityLevel.High;
		}
	}

	public static bool EffectIsLow
	{
		get
		{
			return EffectQuality == GameplayQualityLevel.Low;
		}
	}

	static GameplayQualityLevel mResolutionQuality;
	static bool mLoadedResolutionQuality = false;
	public static GameplayQualityLevel ResolutionQuality
	{
		get 
		{
			if (!mLoadedResolutionQuality) 
			{
				mResolutionQuality = (GameplayQualityLevel)PlayerPrefs.GetInt("ResolutionQuality", (int)GameplayQualityLevel.High);
				mLoadedResolutionQuality = true;
			}
			return mResolutionQuality; 
		}
		set 
		{ 
			mResolutionQuality = value; 
			PlayerPrefs.SetInt("ResolutionQuality", (int)mResolutionQuality);	
		}
	}

	public static bool ResolutionIsHigh
	{
		get
		{
			return ResolutionQuality == GameplayQualityLevel.High;
		}
	}

	public static bool ResolutionIsLow
	{
		get
		{
			return ResolutionQuality == GameplayQualityLevel.Low;
		}
	}
}
