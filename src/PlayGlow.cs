/*
 * Pulses a renderer's material colour between two colours along a curve, looping every mTime
 * seconds while playing. The static Instance is the last one awakened, and SetGlowState starts or
 * stops it.
 */
using UnityEngine;

public class PlayGlow : MonoBehaviour
{

	public Color mStartColor;
	public Color mEndColor;
	public float mTime;
	public AnimationCurve mGlowCurve;

	private Renderer mRenderer;
	private bool mPlay;
	private float mTimer;
	
	private static PlayGlow Instance;
	
	private void Awake ()
	{
		Instance = this;
		mRenderer = GetComponent<Renderer>();
		
	}
	
	void OnEnable()
	{
		if (!mPlay)
		{
			mRenderer.material.color = mStartColor;
		}
	}

	void Update ()
	{
		if (mPlay)
		{
			mTimer += Time.deltaTime;
			if (mTimer > mTime)
			{
				mTimer = 0;
			}
			mRenderer.material.color = Color.Lerp(mStartColor, mEndColor, mGlowCurve.Evaluate(mTimer/mTime));
		}
	}
	
	public static void SetGlowState(bool State)
	{
		Instance.mPlay = State;
	}
}
