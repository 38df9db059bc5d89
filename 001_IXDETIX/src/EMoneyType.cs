/// <summary>
/// Kinds of money; Money is real money (a store purchase). The server names them by number.
/// </summary>
public enum EMoneyType
{
	Soft = 0,
	Hard = 1,
	Money = 2,
	SoftMoney = 3,
	FreeMoney = 4,
	SOFT = 5,
	HARD = 6,
}
