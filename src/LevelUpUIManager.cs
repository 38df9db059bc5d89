/*
 * On enable, reads the new and last level from the params the screen was pushed with, hides the
 * top bar and fills the labels. It then fills the grid with one reward cell per reward of the
 * levels from GameData, showing each cell with a delay that grows 0.1 per cell, and lays the grid
 * out again. The claim action is read from those same params at click time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level-up screen (ScreensManager.LEVELUP_UI_SCREEN_NAME): the new level and the rewards of
/// the levels reached, and a claim button that runs the action it was pushed with.
/// </summary>
public class LevelUpUIManager : ScreenUIManager
{
	[SerializeField]
	private UILabel titleLabel;

	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UIGridExt rewardsUIGridExt;

	[SerializeField]
	private UIButton claimButton;

	[SerializeField]
	private UILabel claimButtonLabel;

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		Dictionary<string, object> passedParams = ScreensManager.Instance.CurrentScreenDescription.PassedParams;
		// Both level params must have been passed as boxed ints, or the lookup or cast throws.
		int newLevel = (int)passedParams[ScreensManager.PASSEDPARAM_LEVELUP_NEWLEVEL];
		int lastLevel = (int)passedParams[ScreensManager.PASSEDPARAM_LEVELUP_LASTLEVEL];

		TopBarUIManager.Instance.Hide();
		titleLabel.InitializeLabelWithTextSafely(GameStrings.LevelUp_TitleAV);
		levelLabel.InitializeLabelWithTextSafely(newLevel.ToString(), false);
		claimButtonLabel.InitializeLabelWithTextSafely(GameStrings.LevelUp_BtnTitleAV);
		// Shown again on every enable because a claim hides it.
		NGUITools.SetActive(claimButton.gameObject, true);

		List<RewardItem> rewards = GameObjectSingletone<GameData>.Instance.GetLevelUpRewardsForLevels(newLevel, lastLevel);
		List<GameObject> cells = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);
		for (int i = 0; i < cells.Count; i++)
		{
			LevelUpRewardCellUIController cell = cells[i].GetComponent<LevelUpRewardCellUIController>();
			cell.Setup(rewards[i]);
			cell.ShowAppearanceAnimation(0.333f, 0.1f * i);
		}
		rewardsUIGridExt.Reposition();
	}

	public void OnClaimButtonClick()
	{
		// Hiding the button before running the action keeps further taps from running it again
		// while the screen stays up.
		NGUITools.SetActive(claimButton.gameObject, false);
		System.Action claimAction = (System.Action)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_LEVELUP_ACTION];
		claimAction.SafeInvoke();
	}
}
