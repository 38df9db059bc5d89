/// <summary>
/// Holds two constant key strings, one for the server and one for the auto-detected host URL.
/// </summary>
public static class ConnectionManagerPrefsKeys
{
	public const string Server			    = "srv";

    public const string AutoDetectedHostURL = "host";
}
