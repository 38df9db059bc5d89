using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The player's account: level and experience with the bounds of the current level, rank points,
/// nickname and money (held in InventoryData). It is updated from the server's account replies.
/// </summary>
public class UserData : GameObjectSingletone<UserData>
{
	public int Id { get; private set; }

	public string Nickname { get; private set; } = string.Empty;

	public int Level { get; private set; }

	public int Experience { get; private set; }

	public int CurrentLevelExperience { get; private set; }

	public int NextLevelExperience { get; private set; }

	public int RankPoints { get; private set; }

	public int MaxHP { get; private set; }

	// Frames a second the game last ran at.
	public float CurrentFPS { get; set; }

	public int GetMoneyCount(EMoneyType moneyType)
	{
		return InventoryData.Instance.GetMoneyCount(moneyType);
	}

	public bool HasEnoughMoneyFor(int price, EMoneyType moneyType)
	{
		return GetMoneyCount(moneyType) >= price;
	}

	public bool HasEnoughMoneyFor(ShopItem shopItem)
	{
		return HasEnoughMoneyFor((int)shopItem.Price, shopItem.MoneyType);
	}

	/// <summary>
	/// Takes the account's figures and holdings (unless the reply has none) from the server's reply;
	/// with notifyMoney the new balances are sent to the money counters.
	/// </summary>
	public void UpdateAllWithMeResponse(string reason, MeResponse response, bool notifyMoney = false)
	{
		if (response == null)
		{
			LogWraper.LogWarning("UserData: UpdateAllWithMeResponse: no account in the reply (" + reason + ")");
			return;
		}

		Id = response.id;
		Nickname = response.nickname ?? string.Empty;
		Level = response.level;
		Experience = response.experience;
		CurrentLevelExperience = response.cur_lvl_exp;
		NextLevelExperience = response.next_lvl_exp;
		RankPoints = response.rankPoints;
		MaxHP = response.maxHP;
		if (response.inventory != null)
		{
			InventoryData.Instance.SetItems(response.inventory, notifyMoney);
		}
	}

	/// <summary>
	/// Buys one of the item at once: the price is taken and the rewards added here, and the server
	/// is told; its reply then sets the account, and a refused purchase reloads it.
	/// </summary>
	public void Purchase(ShopItem shopItem)
	{
		InventoryData.Instance.DecreaseMoney(shopItem.MoneyType, (int)shopItem.Price);
		InventoryData.Instance.AddItems(shopItem.rewards);

		RestAPICore.PurchaseItem(null, shopItem.Id, 1, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("UserData: Purchase: " + error);
				UserAccountManager.Instance.UpdateAccountData("purchase", null, null);
				return;
			}

			UpdateAllWithMeResponse("purchase", response, true);
		});
	}
}
