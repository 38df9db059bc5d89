using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;

/// <summary>
/// What the account holds, by kind and id. Money is held as Money entities whose id is the money
/// type; a change of a balance is sent as OnMoneyUpdatedMessage.
/// </summary>
public class InventoryData : GameObjectSingletone<InventoryData>
{
	private List<InventoryItem> items = new List<InventoryItem>();

	public InventoryItem GetItemByTypeAndId(EEntityType type, int id)
	{
		return items.FirstOrDefault(i => i.EntityType == type && i.entityId == id);
	}

	public bool HasItemByTypeAndId(EEntityType type, int id)
	{
		InventoryItem item = GetItemByTypeAndId(type, id);
		return item != null && item.GetEntityCount() > 0;
	}

	public List<InventoryItem> GetItemsByType(EEntityType type)
	{
		return items.Where(i => i.EntityType == type).ToList();
	}

	public int GetMoneyCount(EMoneyType moneyType)
	{
		InventoryItem money = GetItemByTypeAndId(EEntityType.Money, (int)moneyType);
		return money != null ? money.GetEntityCount() : 0;
	}

	public void DecreaseMoney(EMoneyType moneyType, int amount)
	{
		AddCount(EEntityType.Money, (int)moneyType, -amount);
	}

	// Adds the counts to what is held, a new entry for a kind and id not held yet.
	public void AddItems(IEnumerable<IEntityItem> newItems)
	{
		foreach (IEntityItem item in newItems)
		{
			AddCount(item.GetEntityType(), item.GetEntitySubtype(), item.GetEntityCount());
		}
	}

	/// <summary>
	/// Replaces everything held with the server's list.
	/// </summary>
	public void SetItems(List<InventoryItem> serverItems, bool notifyMoney)
	{
		items = serverItems.Select(i => i.GetClone()).ToList();
		if (notifyMoney)
		{
			foreach (InventoryItem money in GetItemsByType(EEntityType.Money))
			{
				SendMoneyUpdated((EMoneyType)money.entityId, money.GetEntityCount());
			}
		}
	}

	private void AddCount(EEntityType type, int id, int count)
	{
		InventoryItem item = GetItemByTypeAndId(type, id);
		if (item == null)
		{
			item = new InventoryItem(type, id, 0);
			items.Add(item);
		}

		item.EntityCount = item.GetEntityCount() + count;
		if (type == EEntityType.Money)
		{
			SendMoneyUpdated((EMoneyType)id, item.GetEntityCount());
		}
	}

	private static void SendMoneyUpdated(EMoneyType moneyType, int amount)
	{
		MessageSystem.SendValueMessage(new OnMoneyUpdatedMessage { type = moneyType, amount = amount });
	}
}
