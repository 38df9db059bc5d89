using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The rewards of the free gift just opened; empty when none was ready.
	/// </summary>
	[Serializable]
	public class FreeGiftRewardResponse : RestResponse
	{
		public List<int> rewardsIds;
	}
}
