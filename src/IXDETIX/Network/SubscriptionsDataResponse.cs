using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The account's subscriptions and whether each is active.
	/// </summary>
	[Serializable]
	public class SubscriptionsDataResponse : StaticDataResponse
	{
		[Serializable]
		public class SubscriptionItem
		{
			public ESubscriptionType type;
			public bool active;
		}

		public List<SubscriptionItem> subscriptions;
	}
}
