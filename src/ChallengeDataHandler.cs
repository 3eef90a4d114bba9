using UnityEngine;

/// <summary>
/// Holds the stage template of each league. It survives scene loads, so the template handed to
/// the match scene stays alive there.
/// </summary>
public class ChallengeDataHandler : MonoBehaviour
{
	/// <summary>
	/// One template a league, in the order of League.
	/// </summary>
	public StageTemplate[] mTemplates;

	private static ChallengeDataHandler Local;

	private void Awake()
	{
		if (Local == null)
		{
			Local = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public static StageTemplate GetData(League league)
	{
		return Local.mTemplates[(int)league];
	}
}
