/// <summary>
/// Why a catalogue reply could not be taken in; None when it was.
/// </summary>
public enum EParsingDataErrorCodes
{
	None = 0,
	ErrStaticData = 1,
	ErrMoneyShopData = 2,
	ErrSkinShopData = 3,
	ErrWeaponShopData = 4,
	ErrStartBoostShopData = 5,
	ErrPerkShopData = 6,
	ErrInAppPurchaseShopData = 7,
	ErrPerkData = 8,
}
