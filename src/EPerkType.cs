/// <summary>
/// Kinds of perk; the server names them by number. None means an empty slot, read as Empty and Undefined too.
/// </summary>
public enum EPerkType
{
	None = 0,
	Empty = None,
	Undefined = None,
	Explosion = 3,
}
