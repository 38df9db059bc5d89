using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The state of each ad type, as GetAdsStates answers it.
	/// </summary>
	[Serializable]
	public class AdsStatesResponse : RestResponse
	{
		public List<AdsState> adsStates = new List<AdsState>();
	}
}
