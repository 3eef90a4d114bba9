/*
 * Slides a hint banner in or out through static calls that forward to the most recently awakened
 * instance, and the calls do nothing when no instance exists. Showing picks one of two texts: an
 * offline warning when a challenge has no network access, or a random localized hint. Hiding
 * clears the text before the slide-out clip plays.
 */
using UnityEngine;

public class HintController : MonoBehaviour {
	public int mHintCount;
    public string mKeyName = "HINT_";
    public UnityEngine.UI.Text mSprite;
    public SpriteText mExclamationMark;
	public Animation mAnimation;
	public string mSlideInName;
	public string mSlideOutName;

    private static HintController Instance;

    void Awake() {
        Instance = this;
    }

    public static void ShowHint(bool isChallenge)
    {
        if (Instance != null)
        {
             Instance.LShowHint(isChallenge);
        }
    }

    public static void Hide()
    {
        if (Instance != null)
        {
            Instance.LHide();
        }
    }

    public void LShowHint(bool isChallenge) {
        if (isChallenge && Application.internetReachability == NetworkReachability.NotReachable) {
            mExclamationMark.Color = Color.red;
            mSprite.text = NeoLanguageManager.Get("SCORE_SUMMARY_OFFLINE_MESSAGE");
            if (mAnimation != null) {
                mAnimation.Play(mSlideInName);
            }
        }
        else {
    		if (mHintCount <= 0) { 
    			LHide();
    			return;
    		}
            mExclamationMark.Color = Color.yellow;
    		// Random.Range with int arguments excludes the maximum, so with mKeyName "HINT_" and
    		// mHintCount 3 the key is HINT_0, HINT_1 or HINT_2.
    		mSprite.text = NeoLanguageManager.Get(mKeyName + UnityEngine.Random.Range(0, mHintCount).ToString());
    		if (mAnimation != null) {
    			mAnimation.Play(mSlideInName);
    		}
        }
    }

    public void LHide() {
		mSprite.text = string.Empty;
        if (mAnimation != null) {
            mAnimation.Play(mSlideOutName);
        }
    }
}
