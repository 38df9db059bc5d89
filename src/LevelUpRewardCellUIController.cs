/// <summary>
/// A reward cell of the level-up alert.
/// </summary>
public class LevelUpRewardCellUIController : RewardCellUIController
{
}
