/*
 * Fills the weekly rating tab once the base class has loaded weekly data and picked a state. The
 * started state sorts the items by place and splits them into runs of consecutive places. It then
 * clones one grid row per item and one per separator, fills them, fits the drag collider, resets
 * the scroll view and scrolls to the user's row. The finished and not-started states both fill the
 * finished group. Update polls the timer that the started state stores and requests data again
 * when it ends. HideUnstableElements hides both groups and drops that timer; Show and every state
 * switch call it.
 */
using UnityEngine;
using Extensions;
using SyvaNix.Common;
using System.Collections.Generic;

/// <summary>
/// Inspector-bound widgets for the running-tournament view.
/// </summary>
[System.Serializable]
public class StartedStateWeeklyRatingsContentData
{
	/// <summary>
	/// Root of the running view, switched off as a whole by HideUnstableElements and back on by
	/// SwitchToStartedState.
	/// </summary>
	public Transform groupTransform;
	public UILabel userNicknameUILabel;
	public UILabel userPositionUILabel;
	public UILabel userPointsUILabel;
	public UILabel timerEndsTextUILabel;
	public UILabel timerUILabel;
	/// <summary>
	/// Null except between SwitchToStartedState and the next HideUnstableElements; Update does
	/// nothing while it is null.
	/// </summary>
	public Timer timer;
	public UILabel pastLeaderTextUILabel;
	public UILabel pastLeaderNicknameUILabel;
	/// <summary>
	/// Its children are cloned to match the count of items plus separators, and the drag collider
	/// is sized to its bounds.
	/// </summary>
	public UIGridExt leaderboardUIGridExt;
}

/// <summary>
/// Inspector-bound widgets for the ended-tournament view.
/// </summary>
[System.Serializable]
public class FinishedStateWeeklyRatingsContentData
{
	/// <summary>
	/// Shown for both the finished and the not-started state, since the latter reuses
	/// SwitchToFinishedState.
	/// </summary>
	public Transform groupTransform;
	public UILabel youReachTextUILabel;
	public UILabel placeTextUILabel;
	public UILabel userPositionUILabel;
	public UILabel tournamentIsOverTextUILabel;
	public UILabel newLeaderTextUILabel;
	public UILabel newLeaderNicknameUILabel;
}

public class UIWeeklyRatingsContentController : UIRatingsContentController
{
	[SerializeField]
	protected StartedStateWeeklyRatingsContentData startedStateWeeklyRatingsContentData;

	[SerializeField]
	protected FinishedStateWeeklyRatingsContentData finishedStateWeeklyRatingsContentData;
	
	/// <summary>
	/// This value goes to the base GetRatingData and to every RatingsData query here, except
	/// GetRatingTimer, which is passed weekly directly.
	/// </summary>
	protected override ERatingType RatingType
	{
		get { return ERatingType.weekly; }
	}
	
	/// <summary>
	/// Refreshes the countdown each frame; once it runs out while still started, data is fetched
	/// again so the state can change.
	/// </summary>
	protected void Update()
	{
		if (startedStateWeeklyRatingsContentData.timer != null)
		{
			startedStateWeeklyRatingsContentData.timer.UpdateTime();
			
			// A paused timer with time left matches neither branch, so the label keeps its last
			// text until the timer is resumed or ends.
			if (startedStateWeeklyRatingsContentData.timer.GetLeftSecond() > 0 && !startedStateWeeklyRatingsContentData.timer.IsTimeEnd() && !startedStateWeeklyRatingsContentData.timer.IsPaused)
			{
				UpdateStartedStateTimer(startedStateWeeklyRatingsContentData.timer.GetLeftSecond());
			}
			else if (startedStateWeeklyRatingsContentData.timer.IsTimeEnd() && ratingsState != ERatingState.finished && ratingsState != ERatingState.noStarted)
			{
				//рейтинг закончился, но не поменялся на t0 (нужно опросить сервер)
				GetRatingData();
			}
		}
	}
	
	/// <summary>
	/// Builds the running view: user summary, countdown, past leader, and the list split into runs
	/// of consecutive places with separators between.
	/// </summary>
	protected override void SwitchToStartedState()
	{
		// The base call sets ratingsState and hides both groups, clearing the timer, before any
		// widget here is turned on.
		base.SwitchToStartedState();

		NGUITools.SetActive(startedStateWeeklyRatingsContentData.groupTransform.gameObject, true);
		
		List<List<RatingItem>> leaderboardsRatingItems = new List<List<RatingItem>>();
		
		// The items are copied into a new list, so sorting them leaves the order of the list
		// RatingsData returns unchanged.
		List<RatingItem> sortedRatingItems = new List<RatingItem>(GameObjectSingletone<RatingsData>.Instance.GetRatingItems(RatingType));

		sortedRatingItems.Sort((x, y) =>
		{
			return x.position.CompareTo(y.position);
		});

		// Starting at 0 makes position 1 the expected first place. Equal positions split too: 5,5
		// gives [5] and [5] with a separator between them.
		int previousPosition = 0;
		
		List<RatingItem> partRatingItems = new List<RatingItem>();
		
		// Items are cut into runs of consecutive positions; e.g. 1,2,3,10,11 gives [1,2,3] and
		// [10,11].
		for (int i = 0; i < sortedRatingItems.Count; ++i)
		{
			// A first position other than 1 adds an empty run at the start, which still counts one
			// separator.
			if (sortedRatingItems[i].position == previousPosition + 1)
			{
				partRatingItems.Add(sortedRatingItems[i]);
			}
			else
			{
				// A copy is stored because partRatingItems is cleared and reused for the next run.
				leaderboardsRatingItems.Add(new List<RatingItem>(partRatingItems));

				partRatingItems.Clear();

				partRatingItems.Add(sortedRatingItems[i]);
			}
			
			previousPosition = sortedRatingItems[i].position;
		}
		
		// The loop never adds the last run, so it is added here.
		if (partRatingItems != null && partRatingItems.Count > 0)
		{
			leaderboardsRatingItems.Add(new List<RatingItem>(partRatingItems));
		}
		
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
		
		float countSecondsLeft = GameObjectSingletone<RatingsData>.Instance.GetCountSecondsLeft(RatingType);

		string pastLeaderName = GameObjectSingletone<RatingsData>.Instance.GetLastLeaderNickname(RatingType);

		// An empty or null past-leader name is shown as dashes.
		pastLeaderName = string.IsNullOrEmpty(pastLeaderName) ? "----": pastLeaderName;
		
		// Without a user item the three user labels are hidden rather than left with text from an
		// earlier fill.
		if (userRatingItem != null)
		{
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userNicknameUILabel.cachedGameObject, true);
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userPositionUILabel.cachedGameObject, true);
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userPointsUILabel.cachedGameObject, true);
			
			startedStateWeeklyRatingsContentData.userNicknameUILabel.InitializeLabelWithTextSafely(userRatingItem.nickname);
			startedStateWeeklyRatingsContentData.userPositionUILabel.InitializeLabelWithTextSafely(userRatingItem.position.ToString());
			startedStateWeeklyRatingsContentData.userPointsUILabel.InitializeLabelWithTextSafely(userRatingItem.score.ToString());
		}
		else
		{
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userNicknameUILabel.cachedGameObject, false);
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userPositionUILabel.cachedGameObject, false);
			NGUITools.SetActive(startedStateWeeklyRatingsContentData.userPointsUILabel.cachedGameObject, false);
		}
		
		startedStateWeeklyRatingsContentData.timerEndsTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_timerEnds));
		
		// The label is filled from the data count first; the timer is set after it because
		// HideUnstableElements cleared it.
		UpdateStartedStateTimer(countSecondsLeft);
		startedStateWeeklyRatingsContentData.timer = GameObjectSingletone<RatingsData>.Instance.GetRatingTimer(ERatingType.weekly);

		startedStateWeeklyRatingsContentData.pastLeaderTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_pastLeader));
		startedStateWeeklyRatingsContentData.pastLeaderNicknameUILabel.InitializeLabelWithTextSafely(pastLeaderName);
		
		UIRatingsLeaderboardRowController userUIRatingsLeaderboardRowController = null;
		
		//добавляем слоты пробелов
		int leaderboardsCount = 0;

		// Only items are summed here; an empty leading run adds nothing, but it still counts in
		// the separator term below.
		for (int i = 0; i < leaderboardsRatingItems.Count; ++i)
		{
			if (leaderboardsRatingItems[i] != null && leaderboardsRatingItems[i].Count > 0)
			{
				leaderboardsCount += leaderboardsRatingItems[i].Count;
			}
		}

		//рейтинг + кол-во сепараторов
		int totalCount = leaderboardsCount + (leaderboardsRatingItems.Count - 1);
		
		// For runs [1,2,3] and [10,11], the total is 5 + 1 = 6 rows. For positions 2,3 the runs
		// are [] and [2,3], giving 2 + 1 = 3 rows, the first a separator. With no items the total
		// is 0 + (0 - 1) = -1, which hides the list.
		if (totalCount > 0)
		{
			NGUITools.SetActive(leaderboardUIScrollView.gameObject, true);

			// Rows are read by index with no bounds check, so this list is expected to hold
			// totalCount objects, in the same order as the runs and separators.
			List<GameObject> currentLeaderboardRowGameObjects = UIManager.CloneChildrens(startedStateWeeklyRatingsContentData.leaderboardUIGridExt.transform, totalCount);

			if (currentLeaderboardRowGameObjects != null)
			{
				// Walks all cloned rows, items and separators alike, in display order.
				int index = 0;

				for (int partLeaderboardIndex = 0; partLeaderboardIndex < leaderboardsRatingItems.Count; ++partLeaderboardIndex)
				{
					if (leaderboardsRatingItems[partLeaderboardIndex] != null)
					{
						// Marks the first row of this run, so the row number below can count from
						// 1 within the run.
						int beginIndex = index;

						List<RatingItem> ratingItems = new List<RatingItem>(leaderboardsRatingItems[partLeaderboardIndex]);

						ratingItems.Sort((x, y) =>
						{
							return x.position.CompareTo(y.position);
						});

						for (int currentRatingCellIndex = 0; currentRatingCellIndex < ratingItems.Count; ++currentRatingCellIndex)
						{
				            var ratingCellGameObject = currentLeaderboardRowGameObjects[index];

				            var uiRatingsLeaderboardRowController = ratingCellGameObject.GetComponent<UIRatingsLeaderboardRowController>();

				            if (uiRatingsLeaderboardRowController)
				            {
				                // The last argument restarts at 1 for each run. For a second run
				                // beginning at index 4, its rows get 1 and 2.
				                uiRatingsLeaderboardRowController.Setup(ratingItems[currentRatingCellIndex].me, ratingItems[currentRatingCellIndex].position, 
				                    ratingItems[currentRatingCellIndex].nickname, ratingItems[currentRatingCellIndex].score, 
				                    index + 1 - beginIndex);

				                // Only the first row flagged as the user is kept, so duplicates do
				                // not change the scroll target.
				                if (ratingItems[currentRatingCellIndex].me && !userUIRatingsLeaderboardRowController)
				                {
				                    userUIRatingsLeaderboardRowController = uiRatingsLeaderboardRowController;
				                }
				            }

							
							// The index advances even when the row has no controller, so later
							// items still land on their own rows.
							index += 1;
						}
						
						// No separator follows the last run.
						if (partLeaderboardIndex + 1 < leaderboardsRatingItems.Count)
						{
							// The separator takes the row right after the run, at the index the
							// inner loop stopped on.
							UIRatingsLeaderboardRowController ratingsLeaderboardRowController = currentLeaderboardRowGameObjects[index].GetComponent<UIRatingsLeaderboardRowController>();
							
							if (ratingsLeaderboardRowController)
							{
								ratingsLeaderboardRowController.SetupSeparate();
							}
							
							index += 1;
						}
					}
				}

				startedStateWeeklyRatingsContentData.leaderboardUIGridExt.Reposition();
				
				// The drag collider is resized after Reposition so it covers the final row layout.
				SetupDragScrollViewBoxCollider(startedStateWeeklyRatingsContentData.leaderboardUIGridExt.transform);
			}

			// The scroll view is reset whenever there are rows to show, even when cloning returned
			// no list.
			leaderboardUIScrollView.ResetPosition();
		}
		else
		{
			// Reached when no rating items exist, because the total is then -1.
			NGUITools.SetActive(leaderboardUIScrollView.gameObject, false);
		}
		
		// Scroll runs after ResetPosition, otherwise the reset would undo it.
		if (userUIRatingsLeaderboardRowController)
		{
			ScrollingToCell(userUIRatingsLeaderboardRowController);
		}
	}
	
	protected override void SwitchToFinishedState()
	{
		base.SwitchToFinishedState();
		
		NGUITools.SetActive(finishedStateWeeklyRatingsContentData.groupTransform.gameObject, true);
		
		finishedStateWeeklyRatingsContentData.tournamentIsOverTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_tournamentIsOver));
		
		RatingItem userRatingItem = GameObjectSingletone<RatingsData>.Instance.GetUserRatingItem(RatingType);
		
		// -1 stands for a missing user item and falls into the hidden branch below.
		int userPosition = -1;
		
		if (userRatingItem != null)
		{
			userPosition = userRatingItem.position;
		}
		
		float countSecondsLeft = GameObjectSingletone<RatingsData>.Instance.GetCountSecondsLeft(RatingType);

		string newLeaderNickname = GameObjectSingletone<RatingsData>.Instance.GetLastLeaderNickname(RatingType);

		// As in the started view, an empty or null nickname is shown as dashes.
		newLeaderNickname = string.IsNullOrEmpty(newLeaderNickname) ? "----": newLeaderNickname;
		
		// A place of zero or less, or no user item, hides the "you reach N place" line.
		if (userPosition > 0)
		{
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.youReachTextUILabel.cachedGameObject, true);
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.placeTextUILabel.cachedGameObject, true);
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.userPositionUILabel.cachedGameObject, true);
			
			finishedStateWeeklyRatingsContentData.youReachTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_youReach));
			finishedStateWeeklyRatingsContentData.placeTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_place));
			finishedStateWeeklyRatingsContentData.userPositionUILabel.InitializeLabelWithTextSafely(userPosition.ToString());
		}
		else
		{
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.youReachTextUILabel.cachedGameObject, false);
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.placeTextUILabel.cachedGameObject, false);
			NGUITools.SetActive(finishedStateWeeklyRatingsContentData.userPositionUILabel.cachedGameObject, false);
		}
		
		finishedStateWeeklyRatingsContentData.newLeaderTextUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Ratings_newLeader));
		finishedStateWeeklyRatingsContentData.newLeaderNicknameUILabel.InitializeLabelWithTextSafely(newLeaderNickname);
	}
	
	/// <summary>
	/// The not-started view reuses the finished view.
	/// </summary>
	protected override void SwitchToNoStartedState()
	{
        // This runs base.SwitchToFinishedState, so ratingsState ends as finished rather than
        // noStarted. Update treats the two states alike.
        SwitchToFinishedState();
	}
	
	protected override void HideUnstableElements()
	{
		base.HideUnstableElements();
		
		// Show calls this before each load, and every state switch calls it, so only the group for
		// the current state is ever visible.
		NGUITools.SetActive(startedStateWeeklyRatingsContentData.groupTransform.gameObject, false);
		
		NGUITools.SetActive(finishedStateWeeklyRatingsContentData.groupTransform.gameObject, false);
		
		// Clearing the timer stops Update from polling it until the started state sets it again.
		startedStateWeeklyRatingsContentData.timer = null;
	}
	
	public void UpdateStartedStateTimer(float countSeconds)
	{
		// The label may be unassigned, in which case the countdown is not shown.
		if (startedStateWeeklyRatingsContentData.timerUILabel)
		{
			// Update passes the timer's remaining seconds and SwitchToStartedState passes the data
			// count; both are formatted with localized day, hour, minute and second units.
			startedStateWeeklyRatingsContentData.timerUILabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(countSeconds,
			                                                                                                                      GameStrings.GetLocalizedString(GameStrings.TimeDays),
			                                                                                                                      GameStrings.GetLocalizedString(GameStrings.TimeHour),
			                                                                                                                      GameStrings.GetLocalizedString(GameStrings.TimeMinutes),
			                                                                                                                      GameStrings.GetLocalizedString(GameStrings.TimeSeconds)));
		}
	}
}
