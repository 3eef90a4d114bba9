/*
 * Sets the Text on this GameObject to the selected team's name between the two inspector strings
 * each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamText : MonoBehaviour
{
	public string AddTextBefore;
	public string AddTextAfter;

	Text mTeamText;
	
	void OnEnable()
	{
		if(mTeamText == null)
		{
			mTeamText = GetComponent<Text>();
		}

		if(AddTextBefore == null)
		{
			AddTextBefore = string.Empty;
		}

		if(AddTextAfter == null)
		{
			AddTextAfter = string.Empty;
		}

		// An out-of-range team yields an empty name.
		mTeamText.text = AddTextBefore + QuaroLiaControl.TeamName + AddTextAfter;
	}
}
