/// <summary>
/// Keys of the server's global settings.
/// </summary>
public enum EGlobalKeys
{
	idMachine1 = 0,
	PremiumDuration = 1,
}
