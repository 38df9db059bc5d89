using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
	/// <summary>
	/// The account as the server holds it: the player's figures and everything the account holds
	/// (money is held as Money entities, one for each money type).
	/// </summary>
	[Serializable]
	public class MeResponse : RestResponse
	{
		public int id;
		public string nickname;
		public int level;
		public int experience;
		public int cur_lvl_exp;
		public int next_lvl_exp;
		public int rankPoints;
		public int maxHP;
		public List<InventoryItem> inventory = new List<InventoryItem>();
	}
}
