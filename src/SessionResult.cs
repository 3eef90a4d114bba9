/// <summary>
/// Holds one session's shot results and the name of the player used, both starting empty.
/// </summary>
public class SessionResult
{
	public ShotResult[] mShots = new ShotResult[0];
	
	public string mUsedPlayer = string.Empty;

}
