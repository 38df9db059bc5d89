using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The game's settings: the rewards (ids in the rewards catalogue) for reaching each level.
	/// </summary>
	[Serializable]
	public class GameDataResponse : StaticDataResponse
	{
		[Serializable]
		public class LevelUpRewards
		{
			public int level;
			public List<int> rewardsIds = new List<int>();
		}

		public List<LevelUpRewards> levelUpRewards;
	}
}
