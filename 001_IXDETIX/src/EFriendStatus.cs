/// <summary>
/// What a player is doing, as friends see it.
/// </summary>
public enum EFriendStatus
{
	Online = 0,
	BUSY = 1,
	ONLINE = 2,
}
