using System;

namespace IXDETIX.Network
{
	/// <summary>
	/// A signed-in session: the token later calls carry and the account's id.
	/// </summary>
	[Serializable]
	public class AuthResponse : RestResponse
	{
		public string access_token;
		public int id;
	}
}
