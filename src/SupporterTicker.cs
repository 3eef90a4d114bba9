/*
 * Counts supporter pulses in a static score and, when an instance exists, plays a tick animation
 * showing "+score". The animation's end event and ResetTicker both crossfade back to idle.
 */
using UnityEngine;

public class SupporterTicker : MonoBehaviour 
{
	public static int Score { get; private set; }
	
	private static SupporterTicker Instance;
	
	public AnimatedObject mAnimObj;
	public SpriteText mText;
	public float mCrossFadeTime = 0.2f;

	private void Start() 
	{
		Instance = this;
		Score = 0;
		this.mText.Text = Score.ToString();
		this.mAnimObj.OnEndEvent += Idle;
	}

	public static void Pulse()
	{
		// The score still counts when no instance exists; Start sets it back to zero.
		Score++;
		if (Instance != null)
		{
			Instance.mAnimObj.PlayAnimation("anim_supporterTicker_tick");
			Instance.mText.Text = "+" + Score.ToString();
		}
	}
	
	public static void ResetTicker()
	{
		Score = 0;
		if (Instance != null)
		{
			Instance.Idle();
			Instance.mText.Text = Score.ToString();
		}
	}
	
	private void Idle()
	{
		if (Instance != null)
			Instance.mAnimObj.CrossfadeAnimation("anim_supporterTicker_idle", Instance.mCrossFadeTime);
	}

	private void OnDestroy()
	{
		this.mAnimObj.OnEndEvent -= Idle;
	}
}
