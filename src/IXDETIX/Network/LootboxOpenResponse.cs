using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The account after a lootbox was opened, the cards it gave, and whether the cards may be
	/// doubled by an ad.
	/// </summary>
	[Serializable]
	public class LootboxOpenResponse : MeResponse
	{
		public List<InventoryItem> rewards;
		public bool showAds;
	}
}
