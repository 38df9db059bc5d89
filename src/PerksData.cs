using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The heroes' perk catalogue, every level of every perk. The account's PERK entities are the
/// cards gathered for a perk, its PERK_UPGRADE entities the level reached.
/// </summary>
public class PerksData : StaticData<PerksData, PerksDataResponse>
{
	private List<PerkDataItem> perks = new List<PerkDataItem>();

	/// <summary>
	/// The perk at that level; null for a perk or level not in the catalogue.
	/// </summary>
	public PerkDataItem GetPerk(int perkId, int level)
	{
		return perks.FirstOrDefault(p => p.id == perkId && p.lvlPerk == level);
	}

	/// <summary>
	/// The cards the perk takes to reach that level, from none.
	/// </summary>
	public int GetRequaredPerkCardsCount(int perkId, int level)
	{
		return perks.Where(p => p.id == perkId && p.lvlPerk <= level).Sum(p => p.stack);
	}

	/// <summary>
	/// Every level of the hero's perks that give a value of that key.
	/// </summary>
	public PerkDataItem[] GetPerkDatas(EHeroType heroType, string key)
	{
		return perks.Where(p => p.heroType == heroType && p.PerksParams.ContainsKey(key)).ToArray();
	}

	/// <summary>
	/// What the hero's perks give to that key at the levels the account reached.
	/// </summary>
	public float GetPerkUpgrade(EHeroType heroType, string key)
	{
		return GetPerkDatas(heroType, key).Where(p => p.lvlPerk == ReachedLevel(p.id)).Sum(p => p.PerksParams[key]);
	}

	private static int ReachedLevel(int perkId)
	{
		InventoryItem item = InventoryData.Instance.GetItemByTypeAndId(EEntityType.PERK_UPGRADE, perkId);
		return item != null ? item.GetEntityCount() : 0;
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(PerksDataResponse response)
	{
		if (response == null || response.perks == null)
		{
			return ParsingDataErrorCode;
		}

		perks = response.perks;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<PerksDataResponse>(target, ERestMethodType.GetPerksData, (response, error) => callback.SafeInvoke(response, error));
	}
}
