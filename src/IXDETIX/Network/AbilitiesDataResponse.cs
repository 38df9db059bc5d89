using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The ability catalogue.
	/// </summary>
	[Serializable]
	public class AbilitiesDataResponse : StaticDataResponse
	{
		public List<AbilityDataItem> abilities;
	}
}
