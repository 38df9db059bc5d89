using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's analytics. Made on first use: it starts Adjust, creates the service cores and reports
/// the app launch to them; then it hands each event only to the cores whose flag the call carries.
/// </summary>
public class StatisticsManager : GameObjectSingletone<StatisticsManager>
{
	private const string TUTORIAL_STEP_EVENT = "TUTORIAL_STEP";
	private const string CLAIM_REWARD_EVENT = "CLAIM_REWARD";
	private const string PARAM_LEVEL = "Level";
	private const string PARAM_SOURCE = "Source";

	private readonly List<StatisticsManagerCoreBase> cores = new List<StatisticsManagerCoreBase>();

	private void Awake()
	{
		AdjustStatisticsManagerCore.Init();

		cores.Add(AppsFlyerStatisticsManagerCore.Instance);
		cores.Add(MixpanelStatisticsManagerCore.Instance);
		cores.Add(YandexAppMetricaStatisticsManagerCore.Instance);

		Send(StatisticFlags.ALL, core => core.TrackAppLaunch());
	}

	/// <summary>
	/// Finds the range that holds the value, rounded to a whole number, in a table of low and high
	/// ends (both inclusive), and names it "low-high"; null when no range holds it.
	/// </summary>
	public static string GetRangeValue(Dictionary<int, int> ranges, float value)
	{
		int rounded = Mathf.RoundToInt(value);
		foreach (KeyValuePair<int, int> range in ranges)
		{
			if (rounded >= range.Key && rounded <= range.Value)
			{
				return string.Format("{0}-{1}", range.Key, range.Value);
			}
		}

		return null;
	}

	public void TrackEvent(string eventName, Dictionary<string, object> info, StatisticFlags flags)
	{
		Send(flags, core => core.TrackEvent(eventName, info));
	}

	public void TrackTutorialStep(int step, StatisticFlags flags = StatisticFlags.ALL)
	{
		Send(flags, core => core.TrackEvent(TUTORIAL_STEP_EVENT, step));
	}

	/// <summary>
	/// The services take the product, price and currency; the store's transaction id is only logged.
	/// </summary>
	public void TrackPayment(string transactionId, string productId, string productPrice, string productCurrencyCode, StatisticFlags flags)
	{
		Debug.Log(string.Format("StatisticsManager: payment {0} for {1}", transactionId, productId));
		Send(flags, core => core.TrackPurchase(productId, productPrice, productCurrencyCode));
	}

	public void TrackClaimReward(int userLevel, int rewardId, string source, StatisticFlags flags)
	{
		TrackEvent(CLAIM_REWARD_EVENT, new Dictionary<string, object>()
		{
			{ PARAM_LEVEL, userLevel },
			{ StatisticsEventsNames.ParamId, rewardId },
			{ PARAM_SOURCE, source }
		}, flags);
	}

	private void Send(StatisticFlags flags, Action<StatisticsManagerCoreBase> track)
	{
		for (int i = 0; i < cores.Count; i++)
		{
			if ((cores[i].Flag & flags) != 0)
			{
				track(cores[i]);
			}
		}
	}
}
