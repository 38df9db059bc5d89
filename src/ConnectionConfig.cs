using System;

/// <summary>
/// Addresses of one server set: the REST API with its key pair, the SmartFox game server and
/// RabbitMQ.
/// </summary>
[Serializable]
public class ConnectionConfig
{
	public string restProtocol;
	public string restHostUrl;
	public int restPort;
	public string restApiKey;
	public string restApiSecret;

	public string smartfoxHostUrl;
	public int smartfoxHttpPort;
	public int smartfoxTcpPort;
	public int smartfoxUdpPort;
	public bool smartfoxUsesSecureHttp;

	public string rabbitMQUrl;
	public int rabbitMQPort;

	// The game server's HTTP address, which answers when the server can be reached.
	public string SmartfoxReachabilityCheckURL
	{
		get { return string.Format("{0}://{1}:{2}/", smartfoxUsesSecureHttp ? "https" : "http", smartfoxHostUrl, smartfoxHttpPort); }
	}
}
