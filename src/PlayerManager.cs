/*
 * Keeps the scene's players behind a static instance that Awake sets, so the static methods that
 * use Instance.mPlayers need a PlayerManager that has already awoken. UpdatePlayers unlocks
 * players whose GUID is in the owned list. It then spends the given points on locked players in
 * array order, recording the last affordable one as mForcePurchase and showing partial progress on
 * the first one it cannot afford. It also saves the last chosen player index and a running
 * progress total in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : MonoBehaviour {

	public Player[] mPlayers;
	private static int mProgress;
	
	public static Player CurrentPlayer;
	
	public static Player mForcePurchase = null;

	private static List<string> mActiveItemGuids;
	private static int mCurrentPoints;
	
	private static PlayerManager Instance = null;

    public static int LastUsedPlayer {
        get;
        private set;
    }

    private void Awake()
    {
        Instance = this;
        LastUsedPlayer = PlayerPrefs.GetInt("LastUsedPlayer", 0);

        // The total is static, so it is loaded from PlayerPrefs only while it is still zero or
        // below; a later Awake keeps the value already in memory.
        if (mProgress <= 0)
        {
            mProgress = PlayerPrefs.GetInt("PlayerProgress");
        }
    }

	public static void AddActiveItemGuid(string guid) {
		// This does nothing until UpdatePlayers has stored a list; the guid is added to that same
		// list object, so ReUpdatePlayers sees it.
		if (mActiveItemGuids != null) {
			mActiveItemGuids.Add(guid);
		}
	}
	
	public static void ReUpdatePlayers() {
		if (mActiveItemGuids != null) {
			UpdatePlayers(mActiveItemGuids, mCurrentPoints);
		}
	}
	
	public static void UpdatePlayers(List<string> activeItemGuids, int currentPoints) {
		mActiveItemGuids = activeItemGuids;
		mCurrentPoints = currentPoints;
		
		// Owned players get progress equal to their cost, which unlocks them through SetProgress.
		for (int i=0;i<Instance.mPlayers.Length;i++) {
			if (activeItemGuids.Contains(Instance.mPlayers[i].mGUID)) {
				Instance.mPlayers[i].SetProgress(Instance.mPlayers[i].mProgressCost);
			}
		}
		
		for(int i=0;i<Instance.mPlayers.Length;i++){
			if(!Instance.mPlayers[i].IsUnlocked){
				// Example: 500 points and locked costs of 400 then 300. The first is affordable,
				// leaves 100 and becomes mForcePurchase; the second gets progress 100 and the loop
				// stops.
				if (currentPoints >= Instance.mPlayers[i].mProgressCost) {					
					currentPoints -= Instance.mPlayers[i].mProgressCost;
					mForcePurchase = Instance.mPlayers[i];
				} else {
					Instance.mPlayers[i].SetProgress(currentPoints);
					break;
				}
			}
		}
	}
	
	public static Player[] GetPlayers() {
		if (Instance == null) {
			Debug.LogError("No PlayerManager instance.");
			return new Player[0];
		}
		return Instance.mPlayers;
	}
	
	public static void SetActivePlayer(Player player) {
		for (int i = 0; i < Instance.mPlayers.Length; i++ ) {
			if (Instance.mPlayers[i] == player) {
				PlayerManager.LastUsedPlayer = i;
				PlayerPrefs.SetInt("LastUsedPlayer", i);
				break;
			}
		}
	}
	
	public static void SetActivePlayer(int index) {
		SetActivePlayer(Instance.mPlayers[index]);
		PlayerPrefs.SetInt("LastUsedPlayer", index);
	}
	
	public static void IncreaseProgress(int progress) {
		mProgress += progress;
		PlayerPrefs.SetInt("PlayerProgress", mProgress);
	}
}
