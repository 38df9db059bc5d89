/// <summary>
/// Which shop an item is sold in.
/// </summary>
public enum EShopType
{
	FESTIVAL = 0,
	GameFestWeaponUpgrade = 1,
	GameFestSkinUnlock = 2,
}
