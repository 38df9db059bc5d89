/// <summary>
/// Three settings, TRUNCATED, DISABLED and NORMAL, with TRUNCATED as default zero.
/// </summary>
public enum MoPubLocationAwareness
{
    TRUNCATED,
    DISABLED,
    NORMAL
}
