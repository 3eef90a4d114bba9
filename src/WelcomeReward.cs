/*
 * Grants credits and queues a welcome toast only once, using a PlayerPrefs flag that persists
 * between runs.
 */
using UnityEngine;

public class WelcomeReward : MonoBehaviour
{
	private static bool mInitiated = false;
	private static bool mShowReward = true;
	
	public static void GiveReward(int credits)
	{
		if (!mInitiated)
		{
			mInitiated = true;
			// The stored flag is read only on the first call; later calls use the cached
			// mShowReward.
			mShowReward = PlayerPrefs.GetInt("WelcomeRewardHasBeenShown", 0) == 0;
		}
		
		if (!mShowReward)
			return;
		
		// The flag is saved before the toast and the wallet update, so every later call returns
		// early.
		PlayerPrefs.SetInt("WelcomeRewardHasBeenShown", 1);
		mShowReward = false;
		
		ToastManager.QueueToast(
		NeoLanguageManager.Get( "TOAST_WELCOME_GIFT_TITLE" ),
		NeoLanguageManager.Get( "TOAST_WELCOME_GIFT_DESC_PART_0" ) + " " + credits.ToString() + " " + NeoLanguageManager.Get( "TOAST_WELCOME_GIFT_DESC_PART_1" ) );

		Wallet.SetCredits(credits, true);
	}
}
