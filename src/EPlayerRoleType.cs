/// <summary>
/// A player's role in a match; its name picks the role's icon prefab.
/// </summary>
public enum EPlayerRoleType
{
	Player = 0,
	PLAYER = 1,
}
