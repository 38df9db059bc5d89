using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The levels: for each, the lootbox given on reaching it (BoxId, -1 for none).
	/// </summary>
	[Serializable]
	public class ExperienceDataResponse : StaticDataResponse
	{
		[Serializable]
		public class ExperienceItem
		{
			public int level;
			public int BoxId = -1;
		}

		public List<ExperienceItem> levels;
	}
}
