/// <summary>
/// Scene indices of the build.
/// </summary>
public enum SceneType
{
	_00PreLogin = 0,
	_01Game = 1
}
