using System;

/// <summary>
/// A lootbox of the catalogue: how long it takes to open, and for each rarity the chance in
/// percent that it drops perk cards and how many.
/// </summary>
[Serializable]
public class LootboxItem
{
	public int boxId;
	public int minutesToOpen;
	public int commonDropPercent;
	public int commonPerksCount;
	public int rareDropPercent;
	public int rarePerksCount;
	public int legendDropPercent;
	public int legendPerksCount;

	public ELootboxType BoxId { get { return (ELootboxType)boxId; } }

	public int CommonDropPercent { get { return commonDropPercent; } }

	public int CommonPerksCount { get { return commonPerksCount; } }

	public int RareDropPercent { get { return rareDropPercent; } }

	public int RarePerksCount { get { return rarePerksCount; } }

	public int LegendDropPercent { get { return legendDropPercent; } }

	public int LegendPerksCount { get { return legendPerksCount; } }
}
