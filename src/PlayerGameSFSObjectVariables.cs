/// <summary>
/// Holds one constant key string for a base stamina value.
/// </summary>
public static class PlayerGameSFSObjectVariables
{
    public const string BaseStamina = "baseStamina";
}
