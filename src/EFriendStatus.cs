/// <summary>
/// What a player is doing, as friends see it. Online goes under the names of two versions.
/// </summary>
public enum EFriendStatus
{
	Online = 0,
	ONLINE = Online,
	BUSY = 1,
}
