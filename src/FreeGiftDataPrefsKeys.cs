/// <summary>
/// Holds one short string constant, a key named for the free gift's availability date.
/// </summary>
public static class FreeGiftDataPrefsKeys
{
    public const string FreeGiftAvailableDate = "fgd";
}
