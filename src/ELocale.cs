/// <summary>
/// Lists eight locale codes with explicit values 0 to 7, fixing each member's underlying number.
/// </summary>
public enum ELocale
{
	EN = 0,
	RU = 1,
	AR = 2,
	DE = 3,
	ES = 4,
	PT = 5,
	FR = 6,
	TR = 7
}
