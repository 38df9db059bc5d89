/// <summary>
/// Values follow declaration order; inserting or reordering entries changes stored integers.
/// </summary>
public enum EShopAlertType
{
	StaticOffer,
	BeginLootbox,
	SpeedUpLootbox,
	OpenLootbox,
	BuyLootbox
}
