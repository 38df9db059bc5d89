using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The rewards catalogue.
	/// </summary>
	[Serializable]
	public class RewardsDataResponse : StaticDataResponse
	{
		public List<RewardItem> rewards;
	}
}
