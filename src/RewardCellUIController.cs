/*
 * Fills a reward cell from a RewardItem: Setup picks the icon and title by the reward's kind,
 * writes the count and hides the cell at once. ShowAppearanceAnimation, called after Setup, then
 * fades it in after its delay.
 */
using UnityEngine;

/// <summary>
/// A cell that shows one reward: its icon, its title and its count. It stays transparent until
/// ShowAppearanceAnimation fades it in.
/// </summary>
public class RewardCellUIController : CachedMonoBehaviour
{
	[SerializeField]
	protected UISprite iconSprite;

	[SerializeField]
	protected UILabel titleLabel;

	[SerializeField]
	protected UILabel countLabel;

	public RewardItem Reward { get; private set; }

	public virtual void Setup(RewardItem reward)
	{
		Reward = reward;
		iconSprite.spriteName = IconSpriteName(reward);
		titleLabel.InitializeLabelWithTextSafely(Title(reward), false);
		// A count of 5 shows as "x5".
		countLabel.InitializeLabelWithTextSafely(string.Format("x{0}", reward.RewardEntityCount), false);
		// A zero-length tween to alpha 0 makes the cell invisible right away.
		UIMultiAlphaTween.Begin(CachedGameObject, 0f, 0f);
	}

	public void ShowAppearanceAnimation(float duration, float delay)
	{
		UIMultiAlphaTween tween = UIMultiAlphaTween.Begin(CachedGameObject, duration, 1f);
		// The fade starts from fully transparent, whatever alpha the cell has now.
		tween.from = 0f;
		tween.delay = delay;
	}

	private static string IconSpriteName(RewardItem reward)
	{
		switch (reward.RewardType)
		{
			case EEntityType.Money:
				return ResourcesStrings.GetMoneyIconSpriteName((EMoneyType)reward.rewardEntityType);
			case EEntityType.Weapon:
				return ResourcesStrings.GetRenderedWeaponSpriteName((EWeaponType)reward.rewardEntityType);
			case EEntityType.Perk:
			// Both perk kinds use the perk icon.
			case EEntityType.PERK:
				return ResourcesStrings.GetPerkIconSpriteName((EPerkType)reward.rewardEntityType);
			case EEntityType.Lootbox:
				return ResourcesStrings.GetLootboxSpriteName(reward.rewardEntityType);
			// Other kinds, a skin among them, use the kind's own name as the sprite name.
			default:
				return reward.RewardType.ToString();
		}
	}

	private static string Title(RewardItem reward)
	{
		switch (reward.RewardType)
		{
			case EEntityType.Weapon:
				return GameStrings.GetLocalizedWeaponTitle((EWeaponType)reward.rewardEntityType);
			case EEntityType.Skin:
				return GameStrings.GetLocalizedSkinTitle((ESkinType)reward.rewardEntityType);
			case EEntityType.Perk:
			case EEntityType.PERK:
				return GameStrings.GetLocalizedPerkTitle((EPerkType)reward.rewardEntityType);
			// Money and lootbox rewards get an empty title, so only the icon and count show.
			default:
				return string.Empty;
		}
	}
}
