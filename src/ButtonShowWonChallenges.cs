/*
 * Toggle button that asks WonChallengesManager to show or hide the won-challenges view. The
 * current state and button label are set from outside through the static SetShowingWonChallenges,
 * which depends on Awake having already stored the instance and its child Text.
 */
using UnityEngine.UI;

public class ButtonShowWonChallenges : ButtonAction
{
	private bool mShowingWonChallenges;

	private Text mTextComponent;

	private static ButtonShowWonChallenges Instance;

	private void Awake()
	{
		mTextComponent = GetComponentInChildren<Text>();
		Instance = this;
	}

	private void OnEnable()
	{
		gameObject.SetActive(false);
	}

	public override void InputAction(ref POINTER_INFO ptr)
	{
		if (ptr.evt == mEvent && ptr.targetObj == mButton)
		{
			if (mShowingWonChallenges)
			{
				WonChallengesManager.HideWonChallenges();
			}
			else
			{
				WonChallengesManager.ShowWonChallenges();
			}
		}
	}

	public static void SetShowingWonChallenges(bool showingWonChallenges)
	{
		Instance.mShowingWonChallenges = showingWonChallenges;
		// The label names the view that the next press would switch to.
		if (showingWonChallenges)
		{
			Instance.mTextComponent.text = NeoLanguageManager.Get("BUTTON_SHOW_HIGHSCORE");
		}
		else
		{
			Instance.mTextComponent.text = NeoLanguageManager.Get("BUTTON_SHOW_WON_CHALLENGES");
		}
	}
}
