using System;

/// <summary>
/// What the account holds of one kind and id.
/// </summary>
[Serializable]
public class InventoryItem : EntityItem
{
	public InventoryItem()
	{
	}

	public InventoryItem(EEntityType type, int entityId, int count) : base(type, entityId, count)
	{
	}
}
