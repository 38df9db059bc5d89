/// <summary>
/// Which part of the arsenal screen opens; STOCK is the default.
/// </summary>
public enum EArsenalType
{
	STOCK = 0,
}
