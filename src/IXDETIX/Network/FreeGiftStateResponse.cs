using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// How long until the next free gift; 0 when one is ready.
	/// </summary>
	[Serializable]
	public class FreeGiftStateResponse : RestResponse
	{
		public int cooldownSeconds;
	}
}
