/// <summary>
/// Names ten shop alert kinds, numbered implicitly 0 to 9, so reordering members changes their
/// values.
/// </summary>
public enum EShopAlertType
{
	StaticOffer,
	BeginLootbox,
	SpeedUpLootbox,
	OpenLootbox,
	BuyLootbox,
	OFFER,
	LOOTBOX_BUY,
	LOOTBOX_START_OPEN,
	LOOTBOX_OPEN_SPEED_UP,
	LOOTBOX_OPEN_REQUEST
}
