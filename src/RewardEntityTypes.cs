/// <summary>
/// Entity ids that rewards name: the subtype of a money reward.
/// </summary>
public static class RewardEntityTypes
{
	public const int SoftCurrency = (int)EMoneyType.Soft;
}
