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
}
