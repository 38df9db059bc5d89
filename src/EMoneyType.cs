/// <summary>
/// Kinds of money; Money is real money (a store purchase). The server names them by number. Soft and
/// hard money go under the names of several versions, which are one money each.
/// </summary>
public enum EMoneyType
{
	Soft = 0,
	SoftMoney = Soft,
	SOFT = Soft,
	Hard = 1,
	HARD = Hard,
	Money = 2,
	FestMoney = 3,
	FreeMoney = 4,
}
