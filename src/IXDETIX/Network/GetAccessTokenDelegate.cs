namespace IXDETIX.Network
{
	/// <summary>
	/// Hands a request the access token that is current when it is sent.
	/// </summary>
	public delegate string GetAccessTokenDelegate();
}
