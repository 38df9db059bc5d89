namespace IXDETIX.Network
{
	/// <summary>
	/// Where REST calls go and the key pair they are signed with.
	/// </summary>
	public class RestAPIConfig
	{
		public string protocol;
		public string hostUrl;
		public int port;
		public string apiKey;
		public string apiSecret;

		public string BaseUrl
		{
			get { return string.Format("{0}://{1}:{2}/", protocol, hostUrl, port); }
		}
	}
}
