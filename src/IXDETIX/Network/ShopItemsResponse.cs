using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// A shop catalogue.
	/// </summary>
	[Serializable]
	public class ShopItemsResponse : StaticDataResponse
	{
		public List<ShopItem> items;
	}
}
