/*
 * Drives a league panel made of a rank counter, a cup progress bar with counter, and a league
 * icon. UpdateLeaguesUI turns the user's rank points into a rank and then a league through
 * LeaguesData. It passes the rank number and the rank's point window to UpdateRank and UpdateCups.
 * If either lookup returns null, it logs the points and leaves the display unchanged.
 */
using UnityEngine;
using System;

[Serializable]
public class LeaguesBarController
{
	#region Variables

	[SerializeField]
	protected GameObject leaguesUIGameObject;
	
	[SerializeField]
	protected UIProgressBar cupsUIProgressBar;

	[SerializeField]
	protected UICounter cupsUICounter;

	[SerializeField]
	protected UICounter rankUICounter;

    [SerializeField]
    protected UISprite leagueIcon;

	#endregion


	#region Base Methods

	public void Init()
	{
		// Re-applies the counter's current target value.
		cupsUICounter.SetCount(cupsUICounter.targetValue);
	}

	#endregion


	#region Public Methods

	public void ShowLeaguesUI()
	{
		NGUITools.SetActive(leaguesUIGameObject, true);
		UpdateLeaguesUI();
	}

	public void UpdateLeaguesUI()
	{
	    var rankPoints = UserData.Instance.RankPoints;
	    var currentRank = GameObjectSingletone<LeaguesData>.Instance.GetRankFromRankPoints(rankPoints);
	    var currentLeague = GameObjectSingletone<LeaguesData>.Instance.GetLeagueFromRank(currentRank);
	    if (currentRank != null && currentLeague != null)
	    {
	        UpdateRank(currentRank.ordinalNumber);
	        // The upper limit is ratingFrom plus ratingToNextRank, e.g. from 1000 with 200 to the
	        // next rank and 1100 points gives progress 100, a fill of 0.5 and the label "100/200".
	        UpdateCups(currentRank.ordinalNumber, rankPoints, currentRank.ratingFrom, currentRank.ratingFrom + currentRank.ratingToNextRank);
            // The icon name is the mini-icon prefix followed by the league id.
            leagueIcon.spriteName = ResourcesStrings.LeagueMiniIconPrefix + currentLeague.id;
	    }
	    else
	    {
	        SyvaNix.Common.LogWraper.LogError("LeaguesBarController: UpdateLeaguesUI: rank or league is null with " + rankPoints + " rankpoints");
	    }
	}
	
	public void HideLeaguesUI()
	{
		NGUITools.SetActive(leaguesUIGameObject, false);
	}

	public void UpdateCups(int rank, int rankpoints, int pointsLowLimit, int pointsHighLimit)
	{
		var cupsProgress = rankpoints - pointsLowLimit;
		var barFillAmount = pointsHighLimit > 0 ? (float)cupsProgress / (pointsHighLimit - pointsLowLimit) : (rankpoints > 0 ? 1 : 0);
		cupsUICounter.stringFormat = "{0}/" + (pointsHighLimit - pointsLowLimit);

		var valueTween = cupsUIProgressBar.gameObject.GetComponent<UIProgressBarValueTween>();
		// A running value tween is disabled so it cannot overwrite the value set below.
		if (valueTween != null)
			valueTween.enabled = false;
		
		cupsUIProgressBar.Start();
		// A positive rank shows real progress. Rank 0 gets a full bar and a localized text instead
		// of a count.
		if (rank > 0)
		{
			cupsUIProgressBar.value = barFillAmount;
			cupsUICounter.SetCount(cupsProgress);
		}
		else
		{
			cupsUIProgressBar.value = 1;
			cupsUICounter.mLabel.text = GameStrings.GetLocalizedString(GameStrings.Ratings_diamond_best_player);
		}
	}

	public void UpdateRank(int rank)
	{
	    // Rank 0 clears the label and skips the tween reset and counter update below.
	    if (rank == 0)
	    {
	        rankUICounter.mLabel.text = string.Empty;
            return;
	    }
	    
		// Nothing to do if the counter already targets this rank.
		if (rankUICounter.targetValue == rank)
		{
			return;
		}
		
		var rankCounterTransform = rankUICounter.transform;

		var tweenScale = rankCounterTransform.gameObject.GetComponent<TweenScale>();
		// Stops any scale animation and resets the scale, so the counter is not left
		// mid-animation.
		if (tweenScale != null)
		{
			tweenScale.enabled = false;			
		}

		rankCounterTransform.localScale = Vector3.one;
		
		rankUICounter.SetCount(rank);
	}

	#endregion
}
