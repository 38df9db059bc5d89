using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// Base of the replies that carry a catalogue.
	/// </summary>
	[Serializable]
	public class StaticDataResponse : RestResponse
	{
	}
}
