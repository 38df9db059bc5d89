/// <summary>
/// A reward of a daily tier, in the tier's strip; it shows at once.
/// </summary>
public class RatingsDailyLeaderboardPartRewardCellUIController : RewardCellUIController
{
	public override void Setup(RewardItem reward)
	{
		base.Setup(reward);
		ShowAppearanceAnimation(0f, 0f);
	}
}
