public static class BaseShellGameMMOItemVariables
{
    /// <summary>
    /// The id of the generic item. The item's still unique, but its attributes, 
    /// like damage, firing rate, etc. are NOT randomly generated.
    /// </summary>
    public const string MasterId = "mid";
}
