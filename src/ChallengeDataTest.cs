/*
 * Half a second after start it requests the challenge list, then polls the result every frame. On
 * success it parses the Challenges entry, then logs the outcome.
 */
using UnityEngine;

public class ChallengeDataTest : MonoBehaviour
{
	private WebResult mResult = new WebResult(true);

	private void Start()
	{
		Invoke("RunTest", 0.5f);
	}

	private void RunTest()
	{
		mResult = WebServices.ListChallenges();
	}

	private void Update()
	{
		if (mResult.IsDone)
		{
			string resultString = mResult.Success ? "Successful" : "Failed";
			if (!mResult.Success)
			{
				resultString += ": " + NeoLanguageManager.Get(mResult.Error);
			}
			if (mResult.Success)
			{
				ChallengeList.Parse(mResult.Data["Challenges"]);
			}
			Debug.Log(resultString);
			mResult = new WebResult(true);
		}
	}
}
