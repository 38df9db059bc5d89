/*
 * Shows the global rating: the user's own nickname, place and score, and a top list of rows cloned
 * into a grid. When rating data arrives, the bottom banner is shown or hidden according to the ads
 * flag, and the started layout is always built. Building sorts the rows by position, fills one row
 * per item, then resets the scroll view and scrolls to the user's own row if it is listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using UnityEngine;

public class UIGlobalRatingsContentController : UIRatingsContentController
{
	public Transform userDataGroupTransform;

	public Transform leaderboardGroupTransform;

	public UILabel userNicknameUILabel;

	public UILabel userPositionUILabel;

	public UILabel userPointsUILabel;

	public UIGridExt leaderboardUIGridExt;

	public UILabel leaderboardTitleUILabel;

	protected override ERatingType RatingType
	{
		get
		{
			return ERatingType.global;
		}
	}

	protected override void OnRatingDataReceived()
	{
		if (GameObjectSingletone<AdsData>.Instance.CanShowBanner)
		{
			TryShowBottomBanner();
		}
		else
		{
			TryHideBottomBanner();
		}
		SwitchToStartedState();
	}

	protected override void SwitchToStartedState()
	{
		base.SwitchToStartedState();
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
		List<RatingItem> ratingItems = GameObjectSingletone<RatingsData>.Instance.GetRatingItems(RatingType);
		if (userRatingItem != null)
		{
			userNicknameUILabel.InitializeLabelWithTextSafely(userRatingItem.nickname);
			userPositionUILabel.InitializeLabelWithTextSafely(userRatingItem.position.ToString());
			userPointsUILabel.InitializeLabelWithTextSafely(userRatingItem.score.ToString());
			NGUITools.SetActive(userDataGroupTransform.gameObject, true);
		}
		// With no items the method returns before the leaderboard group is shown or the scroll
		// view is reset.
		if (ratingItems.Count <= 0)
		{
			return;
		}
		UIRatingsLeaderboardRowController userRow = null;
		NGUITools.SetActive(leaderboardGroupTransform.gameObject, true);
		leaderboardTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_top100Players));
		List<GameObject> rowObjects = UIManager.CloneChildrens(leaderboardUIGridExt.transform, ratingItems.Count);
		if (rowObjects != null)
		{
			// Sorting a copy keeps the order of the list held by RatingsData.
			List<RatingItem> sortedRatingItems = new List<RatingItem>(ratingItems);
			sortedRatingItems.Sort((RatingItem x, RatingItem y) => x.position.CompareTo(y.position));
			for (int i = 0; i < rowObjects.Count && i < sortedRatingItems.Count; i++)
			{
				UIRatingsLeaderboardRowController row = rowObjects[i].GetComponent<UIRatingsLeaderboardRowController>();
				if (row)
				{
					// The last argument is the row's one-based place in the sorted list. It can
					// differ from the stored position when positions skip numbers: positions 1 and
					// 3 get places 1 and 2.
					row.Setup(sortedRatingItems[i].me, sortedRatingItems[i].position, sortedRatingItems[i].nickname, sortedRatingItems[i].score, i + 1);
					// Only the first row marked as the user becomes the scroll target.
					if (sortedRatingItems[i].me && !userRow)
					{
						userRow = row;
					}
				}
			}
			leaderboardUIGridExt.Reposition();
			SetupDragScrollViewBoxCollider(leaderboardUIGridExt.transform);
		}
		leaderboardUIScrollView.ResetPosition();
		if (userRow)
		{
			ScrollingToCell(userRow);
		}
	}

	protected override void HideUnstableElements()
	{
		base.HideUnstableElements();
		NGUITools.SetActive(userDataGroupTransform.gameObject, false);
		NGUITools.SetActive(leaderboardGroupTransform.gameObject, false);
	}
}
