using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// Base of every reply body the REST API sends on success.
	/// </summary>
	[Serializable]
	public class RestResponse
	{
		public RestResponse()
		{
		}
	}
}
