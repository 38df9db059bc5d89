/// <summary>
/// Which server set the game connects to; its number is saved in the prefs.
/// </summary>
public enum EServerInstanceType
{
	None = 0,
	Standalone = 1,
}
