/// <summary>
/// The connection to the game server (SmartFox). It keeps the addresses it is set up with.
/// </summary>
public static class SmartFoxConnection
{
	public static SmartFoxConnectionConfig Config { get; private set; }

	public static void Init(SmartFoxConnectionConfig config)
	{
		Config = config;
	}

	/// <summary>
	/// Runs onConnected when the device reaches a network, else onNotConnected.
	/// </summary>
	public static void CheckForInternetConnection(System.Action onConnected, System.Action onNotConnected)
	{
		if (UnityEngine.Application.internetReachability != UnityEngine.NetworkReachability.NotReachable)
		{
			onConnected.SafeInvoke();
		}
		else
		{
			onNotConnected.SafeInvoke();
		}
	}
}
