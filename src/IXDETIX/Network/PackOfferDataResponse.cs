using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The pack offers catalogue.
	/// </summary>
	[Serializable]
	public class PackOfferDataResponse : StaticDataResponse
	{
		public List<PackOfferItem> packOffers;
	}
}
