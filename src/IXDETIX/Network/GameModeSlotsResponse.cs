using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The game mode slots on offer now.
	/// </summary>
	[Serializable]
	public class GameModeSlotsResponse : StaticDataResponse
	{
		public List<GameModeSlotItem> gameModeSlots;
	}
}
