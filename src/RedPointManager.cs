using System.Collections.Generic;

/// <summary>
/// Which red "new" marks the UI shows: the ids of shop items marked new and of weapons marked as
/// upgradable; a cell shows its mark while its id is in the set.
/// </summary>
public static class RedPointManager
{
	public static readonly HashSet<int> NewShopItemsIds = new HashSet<int>();
	public static readonly HashSet<int> UpgradeWeaponsIds = new HashSet<int>();

	public static void ClearUpgradeWeapons()
	{
		UpgradeWeaponsIds.Clear();
	}
}
