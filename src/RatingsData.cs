using System;
using System.Collections.Generic;
using IXDETIX.Network;
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// The rating tables (daily, weekly, global) as the server last sent them. Each table's countdown
/// runs on its shared timer from the moment the reply came; -1 means the table has none.
/// </summary>
public class RatingsData : GameObjectSingletone<RatingsData>
{
	private readonly Dictionary<ERatingType, RatingData> ratings = new Dictionary<ERatingType, RatingData>();

	private readonly Dictionary<ERatingType, float> receivedTimes = new Dictionary<ERatingType, float>();

	private readonly Dictionary<ERatingType, Timer> timers = new Dictionary<ERatingType, Timer>();

	/// <summary>
	/// Loads a table: the whole table, or with onlyMine just the account's row. The callback gets
	/// None, or the error's code; a failed call leaves the table as it was.
	/// </summary>
	public void GetRating(ERatingType ratingType, bool onlyMine, Action<ERestErrorCodes> callback)
	{
		Action<RatingDataResponse, ErrorResponse> onReply = (response, error) =>
		{
			if (error != null)
			{
				callback.SafeInvoke(error.code);
				return;
			}

			ratings[ratingType] = new RatingData
			{
				ratingType = ratingType,
				ratingItems = response.ratingItems ?? new List<RatingItem>(),
				ratingRewardsData = response.ratingRewardsData ?? new List<RatingRewardData>(),
				countSecondsLeft = response.countdownInSeconds,
				lastLeaderNickname = response.lastLeaderNickname ?? string.Empty,
			};
			receivedTimes[ratingType] = Time.unscaledTime;
			GetRatingTimer(ratingType).Reset(Mathf.Max(0f, GetCountSecondsLeft(ratingType)), Timer.ETimerState.Runned);
			callback.SafeInvoke(ERestErrorCodes.None);
		};

		if (onlyMine)
		{
			RestAPICore.GetMyRating(this, ratingType, onReply);
		}
		else
		{
			RestAPICore.GetRating(this, ratingType, onReply);
		}
	}

	/// <summary>
	/// Claims the rewards of a finished tournament; the account takes the server's reply. The
	/// callback gets None, or the error's code.
	/// </summary>
	public void FinishRating(ERatingType ratingType, Action<ERestErrorCodes> callback)
	{
		RestAPICore.FinishRating(this, ratingType, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("RatingsData: FinishRating: " + error);
				callback.SafeInvoke(error.code);
				return;
			}

			UserData.Instance.UpdateAllWithMeResponse("finishRating", response, true);
			callback.SafeInvoke(ERestErrorCodes.None);
		});
	}

	public List<RatingItem> GetRatingItems(ERatingType ratingType)
	{
		RatingData data;
		return ratings.TryGetValue(ratingType, out data) ? data.ratingItems : new List<RatingItem>();
	}

	public List<RatingRewardData> GetRatingRewardsData(ERatingType ratingType)
	{
		RatingData data;
		return ratings.TryGetValue(ratingType, out data) ? data.ratingRewardsData : new List<RatingRewardData>();
	}

	/// <summary>
	/// The account's own row, or null.
	/// </summary>
	public RatingItem GetUserRatingItem(ERatingType ratingType)
	{
		return GetRatingItems(ratingType).Find(item => item.me);
	}

	/// <summary>
	/// The reward tier whose places, top to bottom inclusive, hold the position; or null.
	/// </summary>
	public RatingRewardData GetRatingRewardData(ERatingType ratingType, int position)
	{
		return GetRatingRewardsData(ratingType).Find(tier => position >= tier.topPosition && position <= tier.bottomPosition);
	}

	/// <summary>
	/// Seconds left of the table's countdown, down to 0; -1 for a table without one or not loaded.
	/// </summary>
	public float GetCountSecondsLeft(ERatingType ratingType)
	{
		RatingData data;
		if (!ratings.TryGetValue(ratingType, out data) || data.countSecondsLeft < 0)
		{
			return -1f;
		}

		return Mathf.Max(0f, data.countSecondsLeft - (Time.unscaledTime - receivedTimes[ratingType]));
	}

	public string GetLastLeaderNickname(ERatingType ratingType)
	{
		RatingData data;
		return ratings.TryGetValue(ratingType, out data) ? data.lastLeaderNickname : string.Empty;
	}

	/// <summary>
	/// The table's countdown, kept on the time left each frame; readers need not move it on.
	/// </summary>
	public Timer GetRatingTimer(ERatingType ratingType)
	{
		Timer timer;
		if (!timers.TryGetValue(ratingType, out timer))
		{
			timer = new Timer(Mathf.Max(0f, GetCountSecondsLeft(ratingType)));
			timers[ratingType] = timer;
		}

		return timer;
	}

	protected void Update()
	{
		foreach (KeyValuePair<ERatingType, Timer> pair in timers)
		{
			pair.Value.Reset(Mathf.Max(0f, GetCountSecondsLeft(pair.Key)), Timer.ETimerState.Runned);
		}
	}
}
