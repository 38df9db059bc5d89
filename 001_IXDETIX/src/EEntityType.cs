/// <summary>
/// Kinds of things an account can hold or be given; the server names them by these names.
/// </summary>
public enum EEntityType
{
	Money = 0,
	Weapon = 1,
	Skin = 2,
	Perk = 3,
	Start = 4,
	Lootbox = 5,
	InventorySkin = 6,
	InventorySkinLevel = 7,
	Gun = 8,
	MaxHealth = 9,
	NoAdsReward = 10,
	DISABLE_ADV = 11,
	MONEY = 12,
	CURRENCY = 13,
	SKIN = 14,
	SKIN_UPGRADE = 15,
	PERK = 16,
	PERK_UPGRADE = 17,
	LOOTBOX = 18,
	CARD = 19,
	PREMIUM = 20,
	NEW_WHEELS = 21,
	WHEEL_PACK = 22,
	EET_Resource = 23,
	EET_Title = 24,
}
