/// <summary>
/// A reward that the player's place in a finished daily tournament gives; it shows at once.
/// </summary>
public class RatingsDailyResultRewardCellUIController : RewardCellUIController
{
	public override void Setup(RewardItem reward)
	{
		base.Setup(reward);
		ShowAppearanceAnimation(0f, 0f);
	}
}
