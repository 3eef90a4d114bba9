using UnityEngine;

/// <summary>
/// Team dependent asset, when enabled this script turns on the game object only if it can match the selected team
/// </summary>
public class TeamDependentAsset : MonoBehaviour {
	/// <summary>
	/// Shown only when this equals the current QuaroLiaControl.Team.
	/// </summary>
	public Team SelectedTeam;
    GameObject mGO;
    void OnEnable() {
        if (mGO == null) {
            mGO = gameObject;
        }
        // Checked on every enable, so a team change takes effect the next time the object is
        // enabled.
        mGO.SetActive(SelectedTeam == QuaroLiaControl.Team);
    }
}
