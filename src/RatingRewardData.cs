/*
 * Serializable reward entry with reward ids and two positions defaulting to -1 and -2.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RatingRewardData
{
	public List<int> rewardsIds;
	public int topPosition = -1;
	public int bottomPosition = -2;
   
	public RatingRewardData()
	{}
}
