/// <summary>
/// Lists achievement kinds, with Undefined as the first, default value.
/// </summary>
public enum AchievementType
{
    Undefined,
    Combo,
    KillStrike,
    OneKill
}
