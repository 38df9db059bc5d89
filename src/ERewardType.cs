/// <summary>
/// What a store pack is bought for.
/// </summary>
public enum ERewardType
{
	SKIN = 0,
	Weapon = 1,
}
