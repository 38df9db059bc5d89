using System;

/// <summary>
/// What buying a shop item gives.
/// </summary>
[Serializable]
public class ShopRewardItem : RewardItem
{
	public ShopRewardItem()
	{
	}

	public ShopRewardItem(EEntityType type, int entityId, int count) : base(type, entityId, count)
	{
	}

	public ShopRewardItem(RewardItem reward) : base(reward)
	{
	}
}
