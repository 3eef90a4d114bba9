/*
 * Shows one arena of mArenas at a time, starting with the first; each SwitchArena call moves to
 * the next, wrapping to 0, and shows its name in the child SpriteText.
 */
using UnityEngine;

public class ButtonSwitchArena : MonoBehaviour 
{
	public GameObject[] mArenas = null;

	private int mCurIndex = 0;

	private SpriteText mSpriteText = null;

	void Awake()
	{
		SwitchOff();
		// Needs at least one arena and a SpriteText child.
		mArenas[0].SetActive(true);
		mCurIndex = 0;

		mSpriteText = GetComponentInChildren<SpriteText>();
		mSpriteText.Text = mArenas[0].name;
	}

	private void SwitchOff()
	{
		foreach(GameObject arena in mArenas)
		{
			arena.SetActive(false);
		}
	}

	public void SwitchArena()
	{
		mCurIndex++;
		if(mCurIndex > mArenas.Length-1)
		{
			mCurIndex = 0;
		}

		SwitchOff();
		mArenas[mCurIndex].SetActive(true);
		mSpriteText.Text = mArenas[mCurIndex].name;
	}
}
