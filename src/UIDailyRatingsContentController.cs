/*
 * Fills the daily rating panel with one of three layouts, and each layout keeps its widgets in its
 * own serializable group. Each state override here runs the base step first and then shows its own
 * group. HideUnstableElements hides all three groups and drops the countdown timer. The started
 * layout sorts leaderboard rows into reward tiers and scrolls to the first filled row, the
 * finished layout lists the rewards for the user's place, and the not-started layout offers a
 * start-game button. Update keeps the countdown label current and asks for fresh data when the
 * timer runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvaNix.Common;
using Extensions;
using IXDETIX.Network;
using UnityEngine;

[Serializable]
public class StartedStateDailyRatingsContentData
{
	public Transform groupTransform;

	public Transform leaderboardPartsGroupTransform;

	public UILabel userNicknameUILabel;

	public UILabel userPositionUILabel;

	public UILabel userPointsUILabel;

	public UILabel timerEndsTextUILabel;

	public UILabel timerUILabel;

	/// <summary>
	/// Taken from RatingsData when the started layout is built; Update reads it but does not
	/// advance it.
	/// </summary>
	public Timer timer;
}
[Serializable]
public class FinishedStateDailyRatingsContentData
{
	public Transform groupTransform;

	public UILabel youReachTextUILabel;

	public UILabel placeTextUILabel;

	public UILabel userPositionUILabel;

	public UILabel tournamentIsOverTextUILabel;

	public UIButtonExt getRewardUIButtonExt;

	public UIGridExt receivedRewardsUIGridExt;

	public UIScrollView receivedRewardsUIScrollView;
}
[Serializable]
public class NoStartedStateDailyRatingsContentData
{
	public Transform groupTransform;

	public UILabel playGameDescriptionTextUILabel;

	public UIButtonExt startGameUIButtonExt;
}

public class UIDailyRatingsContentController : UIRatingsContentController
{
	[SerializeField]
	protected StartedStateDailyRatingsContentData startedStateDailyRatingsContentData;

	[SerializeField]
	protected FinishedStateDailyRatingsContentData finishedStateDailyRatingsContentData;

	[SerializeField]
	protected NoStartedStateDailyRatingsContentData noStartedStateDailyRatingsContentData;

	protected override ERatingType RatingType
	{
		get
		{
			return ERatingType.daily;
		}
	}

	protected void Update()
	{
		// While the timer is set, each frame either redraws the countdown or, once the timer has
		// ended in a started or undefined state, calls GetRatingData again. A left-seconds value
		// of zero still passes the first test, so the label can show zero before the end is
		// detected.
		if (startedStateDailyRatingsContentData.timer != null)
		{
			if (startedStateDailyRatingsContentData.timer.GetLeftSecond() >= 0 && !startedStateDailyRatingsContentData.timer.IsTimeEnd() && !startedStateDailyRatingsContentData.timer.IsPaused)
			{
				UpdateStartedStateTimer(startedStateDailyRatingsContentData.timer.GetLeftSecond());
			}
			else if (startedStateDailyRatingsContentData.timer.IsTimeEnd() && ratingsState != ERatingState.finished && ratingsState != ERatingState.noStarted)
			{
				GetRatingData();
			}
		}
	}

	protected override void SwitchToStartedState()
	{
		base.SwitchToStartedState();
		NGUITools.SetActive(startedStateDailyRatingsContentData.groupTransform.gameObject, true);
		Dictionary<List<RewardItem>, List<RatingItem>> tierRowsByRewards = new Dictionary<List<RewardItem>, List<RatingItem>>();
		List<RatingItem> ratingItems = GameObjectSingletone<RatingsData>.Instance.GetRatingItems(RatingType);
		// Indexes rows by position; if two rows share a position, the later one wins.
		Dictionary<int, RatingItem> ratingItemsByPosition = new Dictionary<int, RatingItem>();
		for (int i = 0; i < ratingItems.Count; i++)
		{
			ratingItemsByPosition[ratingItems[i].position] = ratingItems[i];
		}
		List<RatingRewardData> ratingRewardsData = GameObjectSingletone<RatingsData>.Instance.GetRatingRewardsData(RatingType);
		List<RatingRewardData> sortedRatingRewardsData = new List<RatingRewardData>(ratingRewardsData);
		// The tiers are sorted by their top position on a copy, so the list held by RatingsData
		// keeps its order.
		sortedRatingRewardsData.Sort((RatingRewardData x, RatingRewardData y) => x.topPosition.CompareTo(y.topPosition));
		for (int j = 0; j < sortedRatingRewardsData.Count; j++)
		{
			List<RewardItem> tierRewards = new List<RewardItem>();
			for (int k = 0; k < sortedRatingRewardsData[j].rewardsIds.Count; k++)
			{
				tierRewards.Add(GameObjectSingletone<RewardsData>.Instance.GetReward(sortedRatingRewardsData[j].rewardsIds[k]));
			}
			List<RatingItem> tierRows = new List<RatingItem>();
			// Collects the rows whose positions fall inside the tier's inclusive range, and
			// positions with no row are skipped. A tier covering 1 to 3 with rows at positions 1,
			// 2 and 5 gets rows 1 and 2.
			for (int l = sortedRatingRewardsData[j].topPosition; l <= sortedRatingRewardsData[j].bottomPosition; l++)
			{
				if (ratingItemsByPosition.ContainsKey(l))
				{
					tierRows.Add(ratingItemsByPosition[l]);
				}
			}
			// Each tier gets a new reward list, so every tier is a separate key even when two
			// tiers hold the same rewards.
			tierRowsByRewards[tierRewards] = tierRows;
		}
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
		float countSecondsLeft = GameObjectSingletone<RatingsData>.Instance.GetCountSecondsLeft(RatingType);
		if (userRatingItem != null)
		{
			NGUITools.SetActive(startedStateDailyRatingsContentData.userNicknameUILabel.cachedGameObject, true);
			NGUITools.SetActive(startedStateDailyRatingsContentData.userPositionUILabel.cachedGameObject, true);
			NGUITools.SetActive(startedStateDailyRatingsContentData.userPointsUILabel.cachedGameObject, true);
			startedStateDailyRatingsContentData.userNicknameUILabel.InitializeLabelWithTextSafely(userRatingItem.nickname);
			startedStateDailyRatingsContentData.userPositionUILabel.InitializeLabelWithTextSafely(userRatingItem.position.ToString());
			startedStateDailyRatingsContentData.userPointsUILabel.InitializeLabelWithTextSafely(userRatingItem.score.ToString());
		}
		else
		{
			NGUITools.SetActive(startedStateDailyRatingsContentData.userNicknameUILabel.cachedGameObject, false);
			NGUITools.SetActive(startedStateDailyRatingsContentData.userPositionUILabel.cachedGameObject, false);
			NGUITools.SetActive(startedStateDailyRatingsContentData.userPointsUILabel.cachedGameObject, false);
		}
		startedStateDailyRatingsContentData.timerEndsTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_timerEnds));
		// The label is filled from the seconds reported now, before the shared timer is attached
		// for Update.
		UpdateStartedStateTimer(countSecondsLeft);
		startedStateDailyRatingsContentData.timer = GameObjectSingletone<RatingsData>.Instance.GetRatingTimer(ERatingType.daily);
		UIRatingsLeaderboardRowController scrollTargetRow = null;
		if (tierRowsByRewards.Count > 0)
		{
			NGUITools.SetActive(leaderboardUIScrollView.gameObject, true);
			List<List<RewardItem>> tiersRewards = tierRowsByRewards.Keys.ToList();
			// One part is cloned per tier, and parts are paired with tiers by index in the order
			// the keys are read back.
			List<GameObject> partObjects = UIManager.CloneChildrens(startedStateDailyRatingsContentData.leaderboardPartsGroupTransform, tiersRewards.Count);
			if (partObjects != null && partObjects.Count > 0)
			{
				UIRatingsDailyLeaderboardPartController previousPart = null;
				for (int m = 0; m < partObjects.Count; m++)
				{
					UIRatingsDailyLeaderboardPartController part = partObjects[m].GetComponent<UIRatingsDailyLeaderboardPartController>();
					if (part)
					{
						// Tiers with no rows are hidden. Each shown part attaches to the previous
						// shown part, so hidden parts leave no gap in the chain, and the first
						// shown part is detached.
						if (tierRowsByRewards[tiersRewards[m]].Count > 0)
						{
							NGUITools.SetActive(part.gameObject, true);
							if (previousPart)
							{
								part.Attach(previousPart);
							}
							else
							{
								part.RemoveAttach();
							}
							UIRatingsLeaderboardRowController partFirstRow = part.Setup(tiersRewards[m], tierRowsByRewards[tiersRewards[m]]);
							// The scroll target is the first row returned by the earliest part
							// that returns one.
							if (!scrollTargetRow && partFirstRow)
							{
								scrollTargetRow = partFirstRow;
							}
							previousPart = part;
						}
						else
						{
							NGUITools.SetActive(part.gameObject, false);
						}
					}
				}
			}
			else
			{
				NGUITools.SetActive(leaderboardUIScrollView.gameObject, false);
			}
			// The drag collider and scroll position are reset after the parts are laid out, and
			// scrolling to the target row comes last.
			SetupDragScrollViewBoxCollider(startedStateDailyRatingsContentData.leaderboardPartsGroupTransform);
			leaderboardUIScrollView.ResetPosition();
		}
		else
		{
			NGUITools.SetActive(leaderboardUIScrollView.gameObject, false);
		}
		if (scrollTargetRow)
		{
			ScrollingToCell(scrollTargetRow);
		}
	}

	protected override void SwitchToFinishedState()
	{
		base.SwitchToFinishedState();
		NGUITools.SetActive(finishedStateDailyRatingsContentData.groupTransform.gameObject, true);
		finishedStateDailyRatingsContentData.youReachTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_youReach));
		finishedStateDailyRatingsContentData.placeTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_place));
		finishedStateDailyRatingsContentData.tournamentIsOverTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_tournamentIsOver));
		finishedStateDailyRatingsContentData.getRewardUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_getReward));
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
		// With no user item the position stays -1, and that value is both shown in the label and
		// used for the reward lookup.
		int userPosition = -1;
		if (userRatingItem != null)
		{
			userPosition = userRatingItem.position;
		}
		RatingRewardData ratingRewardData = GameObjectSingletone<RatingsData>.Instance.GetRatingRewardData(RatingType, userPosition);
		List<RewardItem> rewards = new List<RewardItem>();
		if (ratingRewardData != null && ratingRewardData.rewardsIds != null)
		{
			for (int i = 0; i < ratingRewardData.rewardsIds.Count; i++)
			{
				// Reward ids that resolve to no reward are dropped here.
				RewardItem reward = GameObjectSingletone<RewardsData>.Instance.GetReward(ratingRewardData.rewardsIds[i]);
				if (reward != null)
				{
					rewards.Add(reward);
				}
			}
		}
		// Rewards are ordered by reward type, then by entity type, then by count. Two rewards of
		// the same types with counts 5 and 2 end up as 2, then 5.
		rewards.Sort((RewardItem x, RewardItem y) => (x.RewardType != y.RewardType) ? x.RewardType.CompareTo(y.RewardType) : ((x.rewardEntityType != y.rewardEntityType) ? x.rewardEntityType.CompareTo(y.rewardEntityType) : ((int)x.RewardEntityCount).CompareTo(y.RewardEntityCount)));
		finishedStateDailyRatingsContentData.userPositionUILabel.InitializeLabelWithTextSafely(userPosition.ToString());
		List<GameObject> rewardCellObjects = UIManager.CloneChildrens(finishedStateDailyRatingsContentData.receivedRewardsUIGridExt.transform, rewards.Count);
		// The loop stops at the shorter of the reward list and the cloned-cell list.
		for (int j = 0; j < rewards.Count && j < rewardCellObjects.Count; j++)
		{
			RatingsDailyResultRewardCellUIController rewardCell = rewardCellObjects[j].GetComponent<RatingsDailyResultRewardCellUIController>();
			if (rewardCell)
			{
				rewardCell.Setup(rewards[j]);
			}
		}
		// The grid is laid out first, and then the scroll view is reset to its start.
		finishedStateDailyRatingsContentData.receivedRewardsUIGridExt.Reposition();
		finishedStateDailyRatingsContentData.receivedRewardsUIScrollView.ResetPosition();
	}

	protected override void SwitchToNoStartedState()
	{
		base.SwitchToNoStartedState();
		NGUITools.SetActive(noStartedStateDailyRatingsContentData.groupTransform.gameObject, true);
		noStartedStateDailyRatingsContentData.playGameDescriptionTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_playGameDescription));
		noStartedStateDailyRatingsContentData.startGameUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_startGameTitle));
		TweenScale tweenScale = UITweener.Begin<TweenScale>(noStartedStateDailyRatingsContentData.startGameUIButtonExt.gameObject, 0.5f);
		tweenScale.delay = 0.2f;
		tweenScale.from = Vector3.zero;
		tweenScale.to = Vector3.one;
		tweenScale.style = UITweener.Style.Once;
		tweenScale.method = UITweener.Method.BounceIn;
		// Sampling at zero applies the zero scale at once, so the button stays hidden during the
		// 0.2-second delay instead of showing at its previous scale.
		tweenScale.Sample(0f, false);
	}

	protected override void HideUnstableElements()
	{
		base.HideUnstableElements();
		NGUITools.SetActive(startedStateDailyRatingsContentData.groupTransform.gameObject, false);
		NGUITools.SetActive(finishedStateDailyRatingsContentData.groupTransform.gameObject, false);
		NGUITools.SetActive(noStartedStateDailyRatingsContentData.groupTransform.gameObject, false);
		// Clearing the timer stops Update from redrawing the countdown or refetching.
		startedStateDailyRatingsContentData.timer = null;
	}

	public void OnStartGameButton()
	{
		ScreensManager.Instance.PushGameModesScreen();
	}

	public void UpdateStartedStateTimer(float countSeconds)
	{
		if (startedStateDailyRatingsContentData.timerUILabel)
		{
			startedStateDailyRatingsContentData.timerUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(countSeconds, GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds)));
		}
	}

	public void OnGetRewardBtnClicked()
	{
		// The loading indicator stays up until FinishRating calls back, and it is hidden there on
		// both success and error.
		UILoadingIndicatorFactory.Show(true, true);
		GameObjectSingletone<RatingsData>.Instance.FinishRating(ERatingType.daily, delegate(ERestErrorCodes error)
		{
			UILoadingIndicatorFactory.Hide();
			if (error == ERestErrorCodes.None)
			{
				// After a successful claim the rating data is requested again to refresh the
				// panel.
				GetRatingData();
			}
			else
			{
				LogWraper.LogError(string.Format("ERROR: {0}: OnGetRewardBtnClicked: error on FinishRating - {1}", GetType(), error));
			}
		});
	}
}
