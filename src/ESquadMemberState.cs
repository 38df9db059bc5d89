/// <summary>
/// Where a player stands in a squad: not in it, invited and not answered yet, or joined.
/// </summary>
public enum ESquadMemberState
{
	None = 0,
	Invited = 1,
	Joined = 2,
}
