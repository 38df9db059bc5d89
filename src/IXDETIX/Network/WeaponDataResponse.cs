using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The weapon catalogue.
	/// </summary>
	[Serializable]
	public class WeaponDataResponse : StaticDataResponse
	{
		public List<WeaponItem> weapons;
	}
}
