/*
 * Fills one daily leaderboard section with a sorted rewards grid and a rank-ordered list of
 * players. Setup clones enough grid children for each list, configures each cell or row, and
 * repositions the grids. It returns the row for the current user so the caller can scroll to it.
 * Attach and RemoveAttach anchor this section to a previous section or release it.
 */
using UnityEngine;
using Extensions;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using SyvaNix.Common;

public class UIRatingsDailyLeaderboardPartController : CachedMonoBehaviour
{
	[SerializeField]
	protected UILabel headerRewardTextUILabel;
	
	[SerializeField]
	protected UIGridExt rewardsUIGridExt;
	[SerializeField]
	protected UIScrollView rewardsUIScrollView;
	
	[SerializeField]
	protected UIGridExt leaderboardUIGridExt;
	
	[SerializeField]
	protected UIAnchor2D mainLeaderboardPartUIAnchor2D;
	
	public void Attach(UIRatingsDailyLeaderboardPartController prevUIRatingsDailyLeaderboardPartController)
	{
		if (mainLeaderboardPartUIAnchor2D)
		{
			// The anchor is enabled and updated right away, so this section moves into place at
			// once.
			mainLeaderboardPartUIAnchor2D.container = prevUIRatingsDailyLeaderboardPartController.CachedGameObject;
			mainLeaderboardPartUIAnchor2D.enabled = true;
			mainLeaderboardPartUIAnchor2D.Update();
		}
	}
	public void RemoveAttach()
	{
		if (mainLeaderboardPartUIAnchor2D)
		{
			mainLeaderboardPartUIAnchor2D.container = null;
			mainLeaderboardPartUIAnchor2D.enabled = false;
		}
	}
	
	public UIRatingsLeaderboardRowController Setup(List<RewardItem> rewards, List<RatingItem> ratingsItems)
	{
		UIRatingsLeaderboardRowController userUIRatingsLeaderboardRowController = null;
		
		headerRewardTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_gift));
		
		if (rewards.Count > 0)
		{
			// The caller's rewards list is sorted in place. The order is by reward type, then
			// entity type, then ascending decrypted count, so equal types group together with the
			// smallest amount first.
			rewards.Sort((x, y) =>
			{
				if (x.RewardType != y.RewardType)
				{
					return x.RewardType.CompareTo(y.RewardType);
				}
				else
				{
					if (x.rewardEntityType != y.rewardEntityType)
					{
						return x.rewardEntityType.CompareTo(y.rewardEntityType);
					}
					else
					{
						return x.RewardEntityCount.GetDecrypted().CompareTo(y.RewardEntityCount.GetDecrypted());
					}
				}
			});

			List<GameObject> currentRewardGameObjects = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);

			if (currentRewardGameObjects != null)
			{
				// Bounding the loop by both counts guards against the clone list and the data
				// differing in length.
				for (int i = 0; i < currentRewardGameObjects.Count && i < rewards.Count; ++i)
				{
					RatingsDailyLeaderboardPartRewardCellUIController ratingsDailyLeaderboardPartRewardCellUIController = currentRewardGameObjects[i].GetComponent<RatingsDailyLeaderboardPartRewardCellUIController>();

					if (ratingsDailyLeaderboardPartRewardCellUIController)
					{
						ratingsDailyLeaderboardPartRewardCellUIController.Setup(rewards[i]);
					}
				}
			}

			rewardsUIGridExt.Reposition();

			rewardsUIScrollView.ResetPosition();
		}
		
		if (ratingsItems.Count > 0)
		{
			List<GameObject> currentLeaderboardRowGameObjects = UIManager.CloneChildrens(leaderboardUIGridExt.transform, ratingsItems.Count);

			if (currentLeaderboardRowGameObjects != null)
			{
				// The ratings are copied before sorting, so the caller's list keeps its order.
				List<RatingItem> sortedRatingItems = new List<RatingItem>(ratingsItems);
				
				sortedRatingItems.Sort((x, y) =>
				{
					return x.position.CompareTo(y.position);
				});

				for (int i = 0; i < currentLeaderboardRowGameObjects.Count && i < sortedRatingItems.Count; ++i)
				{
					UIRatingsLeaderboardRowController ratingsLeaderboardRowController = currentLeaderboardRowGameObjects[i].GetComponent<UIRatingsLeaderboardRowController>();
					
					if (ratingsLeaderboardRowController)
					{
						// The row index passed is i + 1, so the first row is 1 and counts as odd
						// for background striping.
						ratingsLeaderboardRowController.Setup(sortedRatingItems[i].me, sortedRatingItems[i].position, sortedRatingItems[i].nickname, sortedRatingItems[i].score, i + 1);
						
						// Only the first row flagged as the user's is kept. The method returns
						// null if no row is flagged or a list is empty.
						if (!userUIRatingsLeaderboardRowController && sortedRatingItems[i].me)
						{
							userUIRatingsLeaderboardRowController = ratingsLeaderboardRowController;
						}
					}
				}
			}

			leaderboardUIGridExt.Reposition();
		}
		
		return userUIRatingsLeaderboardRowController;
	}
	
	private void HideUnstableElements()
	{
		NGUITools.SetActive(rewardsUIScrollView.gameObject, false);
	}
}
