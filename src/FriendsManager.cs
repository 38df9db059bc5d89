/// <summary>
/// The player's status as friends see it.
/// </summary>
public class FriendsManager : GameObjectSingletone<FriendsManager>
{
	public EFriendStatus MyStatus { get; private set; }

	public void ChangeMyStatus(EFriendStatus status)
	{
		MyStatus = status;
	}
}
