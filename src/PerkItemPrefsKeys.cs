/// <summary>
/// Holds one key format string with a {0} placeholder between prefix and suffix.
/// </summary>
public static class PerkItemPrefsKeys
{
    public const string perkCountKeyFormat = "p_{0}_c";
}
