using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// The router's answer: the host of the cluster to use.
	/// </summary>
	[Serializable]
	public class RouterResponse : RestResponse
	{
		public string host;
	}
}
