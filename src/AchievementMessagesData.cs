/// <summary>
/// Payloads carrying kill counts for completed kill-strike and combo achievements.
/// </summary>
public struct OnAchievementKillStrikeCompletedMessage
{
    public int killStrikeKillsCount;
}

public struct OnAchievementComboCompletedMessage
{
    public int comboKillsCount;
}
