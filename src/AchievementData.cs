/// <summary>
/// Plain holder for one achievement: its type, a kill count that starts at -1, and an opponent
/// name.
/// </summary>
public class AchievementData
{
    public AchievementType achievementType;
    public int killsCount = - 1;
    public string opponentName = string.Empty; 
}
