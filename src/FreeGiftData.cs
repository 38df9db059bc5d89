/*
 * Keeps the client's free-gift state: a countdown timer advanced by Update and the reward ids the
 * server last returned. UpdateFreeGift asks the server for the cooldown and either starts a
 * running timer or swaps in a paused one. GetFreeGiftReward stores the returned reward ids, which
 * FreeGiftRewards resolves into reward items through RewardsData. ClaimFreeGiftDoubleReward sends
 * the double-reward claim and applies the returned user state. CanClaimFreeGift holds whenever the
 * countdown reads zero, including before any timer exists.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using IXDETIX.Network;

public class FreeGiftData : GameObjectSingletone<FreeGiftData>
{
	public const int ClaimGiftNotificationMinDelaySeconds = 3600; // 60 minutes
	
	private Timer freeGiftTimer;
	private List<int> freeGiftRewardsIds = new List<int>();
	
	public List<int> FreeGiftRewardsIds 
	{ 
		get { return this.freeGiftRewardsIds; } 
	}
	
	public int FreeGiftCountdownSeconds 
	{
		// Zero when there is no timer or it has run out; otherwise the seconds the timer reports
		// as left.
		get { return this.freeGiftTimer == null || this.freeGiftTimer.IsTimeEnd() ? 0 : this.freeGiftTimer.GetLeftSecond(); }
	}
	
	public bool CanClaimFreeGift
	{
		get { return this.FreeGiftCountdownSeconds == 0; }
	}
	
	public List<RewardItem> FreeGiftRewards
	{
		get
		{
			var result = new List<RewardItem>();
			if (this.FreeGiftRewardsIds != null && this.FreeGiftRewardsIds.Count > 0)
			{
				foreach (var freeGiftRewardId in this.FreeGiftRewardsIds)
				{
					// Ids that RewardsData cannot resolve are dropped, so the result can be
					// shorter than the id list.
					var rewardItem = RewardsData.Instance.GetReward(freeGiftRewardId);
					if (rewardItem != null)
					{
						result.Add(rewardItem);
					}
				}
			}
			return result;
		}
	}
	
	private void Update()
	{
		if (this.freeGiftTimer != null)
		{
			// The countdown moves only through these calls; without them the timer never advances.
			this.freeGiftTimer.UpdateTime();
		}
	}
	
	public void UpdateFreeGift(System.Action successCalback = null)
	{
		IXDETIX.Network.RestAPICore.GetFreeGiftState(this, (response, error) =>
	    {
			if (response != null)
			{
				if (response.cooldownSeconds > 0)
				{
					// One second is added, so a cooldown of 120 starts a 121-second timer. The
					// reward ids are cleared while the cooldown runs.
					this.StartFreeGiftTimer(response.cooldownSeconds + 1);
		            this.freeGiftRewardsIds = new List<int>();
				}
				else
				{
					// A cooldown of zero or less replaces the timer with a paused one.
					this.freeGiftTimer = new Timer (Timer.ETimerState.Paused);
				}
				
	            // The callback runs only when a response arrived; a call that returns only an
	            // error gives no callback.
	            if (successCalback != null)
	            {
	                successCalback();
	            }
			}
	    });
	}
	
	public void GetFreeGiftReward(System.Action callback = null)
	{
		IXDETIX.Network.RestAPICore.GetFreeGiftReward(this, (response, error) =>
		{
			// A missing or empty id list resets the ids to a new empty list. The callback runs in
			// both cases.
			if (response != null && response.rewardsIds != null && response.rewardsIds.Count > 0)
			{
				this.freeGiftRewardsIds = response.rewardsIds;
			}
			else
			{
				this.freeGiftRewardsIds = new List<int>();
			}
			
			if (callback != null)
			{
				callback();
			}
		});
	}
	
	public void ClaimFreeGiftDoubleReward(System.Action callback = null)
	{
		IXDETIX.Network.RestAPICore.ClaimFreeGiftDoubleReward(this, (response, error) =>
		{
			// Tracking and applying the user state happen only on success, but the callback runs
			// either way.
			if (error == null && response != null)
			{
				StatisticsManager.Instance.TrackClaimReward(UserData.Instance.Level, 0, "ads", StatisticFlags.ALL);
				UserData.Instance.UpdateAllWithMeResponse("adsReward", response, true);
			}

			if (callback != null)
			{
				callback();
			}
		});
	}
	
	public void StartFreeGiftTimer(int secondsLeft)
	{
		this.freeGiftTimer = new Timer(secondsLeft);
		
		// The notification is scheduled only when a UserData instance exists and notifications are
		// allowed.
		if (UserData.Instance && NotificationsManager.HasAllowedNotifications)
        {
			NotificationsManager.Instance.ScheduleFreeGiftNotification();
        }
	}
}
