using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The account's active pack offers: each offer's id, the seconds it has left and its discount
	/// in percent.
	/// </summary>
	[Serializable]
	public class ActiveOffersDataResponse : RestResponse
	{
		[Serializable]
		public class ActiveOffer
		{
			public int id = -1;
			public int secondsLeft;
			public int discount;
		}

		public List<ActiveOffer> activeOffers = new List<ActiveOffer>();
	}
}
