/// <summary>
/// The kinds of pack offer; each has its own banner.
/// </summary>
public enum EOffersType
{
	MINEI_OFFER = 0,
	CHESTS_OFFER = 1,
	MONSTERS_OFFER = 2,
	BARRELS_OFFER = 3,
}
