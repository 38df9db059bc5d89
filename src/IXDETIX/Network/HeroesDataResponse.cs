using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The hero catalogue.
	/// </summary>
	[Serializable]
	public class HeroesDataResponse : StaticDataResponse
	{
		public List<HeroItem> heroes;
	}
}
