/*
 * Shows a busy popup while a static request count is above zero. Update opens the popup when it is
 * hidden and idle, starts deactivating it once the count reaches zero, and returns to idle only
 * after the popup object is really inactive, so the popup cannot reopen while it is closing.
 * Loading a level resets the count.
 */
using UnityEngine;

public class SpinningFootballManager : MonoBehaviour
{
	public UnityEngine.UI.Text mHintText;
	public Popup mSpinningFootball;
	
	private enum ActiveState
	{
		NOT_ACTIVE,
		ACTIVE,
		DEACTIVATING
	}
	
	private ActiveState mState = ActiveState.NOT_ACTIVE;
	
	private static int mDesiredFootballs = 0;
	
	public static int FootballCount
	{
		get
		{
			return mDesiredFootballs;
		}
	}
	
	public static bool IsActive
	{
		get
		{
			return mDesiredFootballs != 0;
		}
	}
	
	private void OnLevelWasLoaded(int level)
	{
		mDesiredFootballs = 0;
	}
	
	public static void IncreaseSpinningFootball()
	{
		mDesiredFootballs += 1;
	}
	
	public static void DecreaseSpinningFootball()
	{
		mDesiredFootballs -= 1;
		// Clamped so an extra decrease cannot leave the count negative and delay the next opening.
		if (mDesiredFootballs < 0)
		{
			mDesiredFootballs = 0;
		}
	}
	
	public static void DisableSpinningFootball()
	{
		mDesiredFootballs = 0;
	}


	private void Update()
	{
		if (!mSpinningFootball.gameObject.activeSelf && mDesiredFootballs > 0 && mState == ActiveState.NOT_ACTIVE)
		{
			PopupManager.PolitePopup(mSpinningFootball, 0);
			
			// The hint changes only when the popup opens with exactly one request.
			if (mHintText != null && mDesiredFootballs == 1)
			{
				mHintText.text = NeoLanguageManager.GetRandomHint();
			}
			mState = ActiveState.ACTIVE;
		}
		else if (mSpinningFootball.gameObject.activeSelf && mDesiredFootballs <= 0 && mState == ActiveState.ACTIVE)
		{
			//we were active but our time was up so begin the deactivation process
			mSpinningFootball.Deactivate();
			mState = ActiveState.DEACTIVATING;
		}

		if (mState == ActiveState.DEACTIVATING && !mSpinningFootball.gameObject.activeSelf)
		{
			mState = ActiveState.NOT_ACTIVE;
		}
	}
}
