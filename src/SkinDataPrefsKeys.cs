/// <summary>
/// Holds two short constant key strings, for the skin and unlocked skins.
/// </summary>
public static class SkinDataPrefsKeys
{
    public const string Skin = "skn";

    public const string UnlockedSkins = "usns";
}
