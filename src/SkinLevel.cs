/// <summary>
/// The level of a skin: NULL before the skin is held, then 1, 2... as it is upgraded.
/// </summary>
public enum SkinLevel
{
	NULL = 0,
	ONE = 1,
}
