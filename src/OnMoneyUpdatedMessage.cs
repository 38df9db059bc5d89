/// <summary>
/// Pairs a currency type with an integer amount.
/// </summary>
public struct OnMoneyUpdatedMessage
{
    public EMoneyType type;
    public int amount;
}
