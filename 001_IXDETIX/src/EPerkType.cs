/// <summary>
/// Kinds of perk; the server names them by number. None means an empty slot.
/// </summary>
public enum EPerkType
{
	None = 0,
	Empty = 1,
	Undefined = 2,
	Explosion = 3,
}
