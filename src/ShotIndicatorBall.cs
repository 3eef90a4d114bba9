using UnityEngine;

/// <summary>
/// One shot's ball on the score and retry screens: shows the state object of its indicator value.
/// </summary>
public class ShotIndicatorBall : MonoBehaviour
{
	/// <summary>
	/// One object a value, in the order of ScoreSummaryManager.ShotIndicator.
	/// </summary>
	public GameObject[] mStateObjects;

	public void Change(ScoreSummaryManager.ShotIndicator indicator)
	{
		for (int i = 0; i < mStateObjects.Length; i++)
		{
			mStateObjects[i].SetActive(i == (int)indicator);
		}
	}
}
