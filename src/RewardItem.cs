using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A reward from the rewards catalogue: its id and what it gives. RewardType, rewardEntityType and
/// RewardEntityCount are the entity's kind, id and count.
/// </summary>
[Serializable]
public class RewardItem : EntityItem
{
	public int id;

	public RewardItem()
	{
	}

	public RewardItem(EEntityType type, int entityId, int count) : base(type, entityId, count)
	{
	}

	public RewardItem(RewardItem other) : base(other.EntityType, other.entityId, other.EntityCount)
	{
		id = other.id;
	}

	public EEntityType RewardType
	{
		get { return EntityType; }
		set { EntityType = value; }
	}

	public int rewardEntityType
	{
		get { return entityId; }
		set { entityId = value; }
	}

	public ObscuredInt RewardEntityCount
	{
		get { return EntityCount; }
		set { EntityCount = value; }
	}
}
