using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// Something the shops sell: its price in a money type and what it gives. Id, Price, MoneyType and
/// ShopType are the fields id, price, moneyType and shopType; Reward (or reward) is the first of the
/// rewards. A festival's items have its id as gameFestId (0 for none).
/// </summary>
[Serializable]
public class ShopItem : IProductItem
{
	public int id;
	public string name = string.Empty;
	public string title = string.Empty;
	public float price;
	public EMoneyType moneyType;
	public EShopType shopType;
	public int levelRequired;
	public int sortOrder;
	public int gameFestId;
	public ShopRewardItem[] rewards = new ShopRewardItem[0];
	public StoreData StoreData = new StoreData();

	public ShopItem()
	{
	}

	public ShopItem(int id, int price, string title, EMoneyType moneyType)
	{
		this.id = id;
		this.price = price;
		this.title = title;
		this.moneyType = moneyType;
	}

	public int Id
	{
		get { return id; }
		set { id = value; }
	}

	public float Price
	{
		get { return price; }
		set { price = value; }
	}

	public EMoneyType MoneyType
	{
		get { return moneyType; }
		set { moneyType = value; }
	}

	public EShopType ShopType
	{
		get { return shopType; }
		set { shopType = value; }
	}

	public RewardItem Reward
	{
		get { return rewards != null ? rewards.FirstOrDefault() : null; }
		set { rewards = value == null ? new ShopRewardItem[0] : new[] { value as ShopRewardItem ?? new ShopRewardItem(value) }; }
	}

	public RewardItem reward
	{
		get { return Reward; }
	}

	public int GameFestId
	{
		get { return gameFestId; }
	}

	public List<RewardItem> GetRewardsProfit()
	{
		return rewards != null ? rewards.Cast<RewardItem>().ToList() : new List<RewardItem>();
	}

	/// <summary>
	/// Buys count of the item on the server; once the server has applied it, the account is
	/// updated from its reply and onCompleted runs. A refused purchase is logged.
	/// </summary>
	public void Purchase(int count, Action onCompleted)
	{
		RestAPICore.PurchaseItem(null, id, count, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("ShopItem: Purchase: " + error);
				return;
			}

			UserData.Instance.UpdateAllWithMeResponse("purchase", response, true);
			onCompleted.SafeInvoke();
		});
	}
}
