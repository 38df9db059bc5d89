using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The lootbox catalogue and the account's lootbox slots.
	/// </summary>
	[Serializable]
	public class LootboxesDataResponse : StaticDataResponse
	{
		public List<LootboxItem> lootboxes;
		public List<LootboxSlotItem> lootboxSlots;
	}
}
