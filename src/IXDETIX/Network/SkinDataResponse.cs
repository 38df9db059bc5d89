using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The skin catalogue: every level of every skin.
	/// </summary>
	[Serializable]
	public class SkinDataResponse : StaticDataResponse
	{
		public List<SkinItem> skins;
	}
}
