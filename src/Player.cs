/*
 * Holds one selectable player's per-team names, stats and unlock state. SetProgress compares
 * progress with a points cost and, the first time the player unlocks, saves a flag in PlayerPrefs
 * under a key built from mGUID and plays a sound. UpdateCost refreshes both costs from
 * PriceManager, and the bar properties turn stats and progress into fractions for display.
 */
using UnityEngine;

[System.Serializable]
public class PlayerInfo {

	public string mName;
}

public class Player : MonoBehaviour {

	public PlayerInfo[] mPlayerInfo;

	/// <summary>
	/// The name entry is picked by casting QuaroLiaControl.Team to an index into mPlayerInfo, so
	/// the array needs an entry at every index that cast can produce.
	/// </summary>
	public string mName { get { return mPlayerInfo[(int)QuaroLiaControl.Team].mName; } set { mPlayerInfo[(int)QuaroLiaControl.Team].mName = value; } }
	
	public string mDescription { get { return NeoLanguageManager.Get("SELECT_PLAYER_P" + mPlayerIndex + "_DESC"); } }
	
	public Team mSelectedTeam;
	public string mGUID;
	
	public Texture mPortrait;
	
	public int mPlayerIndex;
	
	public int mProgressCost = 400;
	public int mTimingBonus;
	public int mAngleBonus;
	public int mCoinCost = 400;
	
	public SoundEffect mUnlockSound;
	
	private int mProgress = -1;
	
	private bool mIsUnlocked;
	
	public void SetProgress(int progress) {

		// This is read before the new progress is stored, so the flag is saved and the sound plays
		// only on the call where the player goes from locked to unlocked.
		bool unlockedLastTime = PlayerPrefs.GetInt("unlocked" + mGUID, 0) > 0;
		
		mProgress = progress;
		mIsUnlocked = mProgress >= mProgressCost;
		
		// The value is not clamped, so with a cost of 400 a progress of 600 gives 1.5.
		ProgressBar = mProgress / (float)mProgressCost;
		
		if (!unlockedLastTime && mIsUnlocked) {
			PlayerPrefs.SetInt("unlocked" + mGUID, 7);
			if (mProgressCost > 0 && mUnlockSound != null) {
				mUnlockSound.Play();
			}
		}
	}
	
	public void BuyForCoins() {
		// Adds the remaining gap plus 2 to the shared total before forcing progress up to the
		// cost; with a cost of 400 and progress of 150, 252 is added.
		PlayerManager.IncreaseProgress(mProgressCost-mProgress + 2);
		mProgress = mProgressCost;
		mIsUnlocked = true;
		ProgressBar = 1.0f;
		if (mProgressCost > 0 && mUnlockSound != null) {
			mUnlockSound.Play();
		}
	}
	
	public void UpdateCost() {
		mProgressCost = PriceManager.GetPoints(mGUID);
		mCoinCost = PriceManager.Get(mGUID);
	}
	
	public void SetUnlocked() {
		mIsUnlocked = true;
	}
	
	public bool IsUnlocked { get { return mIsUnlocked; } }
	public int Progress { get { return mProgress; } }
	public int UnlockCost { get { return mProgressCost; } }
	
	public float ProgressBar { get; private set; }
	
	/// <summary>
	/// Maps a bonus of -10 to 0 and a bonus of 100 to 1; a bonus of 45 gives 55/110 = 0.5.
	/// </summary>
	public float PowerBar { get { return (mTimingBonus + 10f) / 110f; } }
	public float PrecisionBar { get { return (mAngleBonus + 10f) / 110f; } }
}
