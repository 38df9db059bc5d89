using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The heroes' perk catalogue: every level of every perk.
	/// </summary>
	[Serializable]
	public class PerksDataResponse : StaticDataResponse
	{
		public List<PerkDataItem> perks;
	}
}
