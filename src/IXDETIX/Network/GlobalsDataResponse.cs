using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The server's global settings, as key and value.
	/// </summary>
	[Serializable]
	public class GlobalsDataResponse : StaticDataResponse
	{
		[Serializable]
		public class GlobalsItem
		{
			public string key;
			public string value;
		}

		public List<GlobalsItem> globals;
	}
}
