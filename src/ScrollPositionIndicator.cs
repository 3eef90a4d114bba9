/*
 * Moves an indicator between the top and bottom markers to follow a scroll list's position, and
 * hides its renderer once that position has stayed still for mFadeOutTime seconds.
 */
using UnityEngine;

public class ScrollPositionIndicator : MonoBehaviour 
{
	public UIScrollList mList;
	public Transform mIndicator;
	public Renderer mIndicatorGraphics;
	public Transform mTop;
	public Transform mBot;
	
	private float mHideTimer = 0f;
	public float mFadeOutTime = 0.5f;
	
	/// <summary>
	/// -1 lies outside the clamped 0 to 1 range, so the first frame counts as a change and places
	/// the indicator.
	/// </summary>
	private float mPrevPos = -1f; //force change
	private void Update()
	{
		if (Mathf.Approximately(Mathf.Clamp01(mList.ScrollPosition), mPrevPos))
		{
			if (mHideTimer < mFadeOutTime)
			{
				mHideTimer += Time.deltaTime;
			}
			else
			{
				if (mIndicatorGraphics.enabled)
				{
					mIndicatorGraphics.enabled = false;
				}
			}
		}
		else
		{
			mHideTimer = 0f;
			if (!mIndicatorGraphics.enabled)
			{
				mIndicatorGraphics.enabled = true;
			}

			// Vector3.Lerp clamps its factor, so a list scrolled past either end keeps the
			// indicator at that end marker.
			mIndicator.position = Vector3.Lerp(mTop.position, mBot.position, mList.ScrollPosition);
		}
		mPrevPos = Mathf.Clamp01(mList.ScrollPosition);
	}
	
}
