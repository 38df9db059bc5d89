/// <summary>
/// The game server's addresses that the balancer handed out.
/// </summary>
public class SmartFoxConnectionConfig
{
	public string hostUrl;
	public int tcpPort;
	public int udpPort;
	public int httpPort;
	public string reachabilityCheckURL;
}
