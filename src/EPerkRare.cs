/// <summary>
/// How rare a perk card is; lootboxes drop cards by rarity.
/// </summary>
public enum EPerkRare
{
	COMMON = 0,
	RARE = 1,
	LEGEND = 2,
}
