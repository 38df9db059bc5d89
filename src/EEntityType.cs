/// <summary>
/// Kinds of things an account can hold or be given; the server names them by these names. Money,
/// weapons, skins, skin cards, lootboxes and the no-ads reward go under the names of several
/// versions, which are one kind each.
/// </summary>
public enum EEntityType
{
	Money = 0,
	MONEY = Money,
	CURRENCY = Money,
	Weapon = 1,
	Gun = Weapon,
	Skin = 2,
	SKIN = Skin,
	Perk = 3,
	Start = 4,
	Lootbox = 5,
	LOOTBOX = Lootbox,
	InventorySkin = 6,
	InventorySkinLevel = 7,
	SKIN_UPGRADE = InventorySkinLevel,
	MaxHealth = 9,
	DISABLE_ADV = 11,
	NoAdsReward = DISABLE_ADV,
	PERK = 16,
	PERK_UPGRADE = 17,
	CARD = 19,
	PREMIUM = 20,
	NEW_WHEELS = 21,
	WHEEL_PACK = 22,
	EET_Resource = 23,
	EET_Title = 24,
}
