/*
 * Provides static lookups into the mSounds array of one SoundBank, which is found first as a scene
 * object named SoundBank, otherwise loaded as a Resources prefab, and then cached.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundBank : MonoBehaviour {
	public Sound[] mSounds;
	/// <summary>
	/// Makes sure the singleton is loaded.
	/// </summary>
	public static void LoadBank()
	{
		if (Local == null)
		{
			GameObject b = GameObject.Find("SoundBank");
			if (b != null)
			{
				Local = b.GetComponent<SoundBank>();
			}
		}
		if (Local == null)
		{
			Local = (Resources.Load("SoundBank") as GameObject).GetComponent<SoundBank>();
		}
		if (Local == null)
		{
			Debug.LogError("There is no SoundBank in a Resources folder.");
		}
	}

	private static SoundBank Local;

	public static int[] Get(SoundFamily family, SoundCategory category)
	{
		LoadBank();
		return Local.LGet(family, category);
	}
	/// <summary>
	/// Returns, in ascending order, the indexes of every sound that matches both the family and the
	/// category, or an empty array when nothing matches.
	/// </summary>
	int[] LGet(SoundFamily family, SoundCategory category)
	{
		List<int> output = new List<int>();
		for (int i = 0; i < mSounds.Length; i++)
		{
			if (mSounds [i].mFamily == family && mSounds [i].mCategory == category)
			{
				output.Add(i);
			}
		}
		return output.ToArray();
	}

	public static Sound Get(int index)
	{
		LoadBank();
		return Local.mSounds[index];
	}
}
