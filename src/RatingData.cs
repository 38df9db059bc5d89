/*
 * Plain holder for one rating table: type, entries, reward bands, seconds left and leader
 * nickname.
 */
using UnityEngine;
using System.Collections.Generic;

public class RatingData
{
	public ERatingType ratingType;
	public List<RatingItem> ratingItems;
	public List<RatingRewardData> ratingRewardsData;
	public int countSecondsLeft = -1;
	public string lastLeaderNickname = string.Empty;
	
	public RatingData()
	{}
}
