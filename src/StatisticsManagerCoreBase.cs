using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One analytics service. StatisticsManager hands a core only the events whose flags include the
/// core's Flag. The defaults do nothing, so a core overrides only what its service takes.
/// </summary>
public abstract class StatisticsManagerCoreBase : MonoBehaviour
{
	public abstract StatisticFlags Flag { get; }

	public virtual void TrackEvent(string eventName, object info)
	{
	}

	public virtual void TrackEvent(string eventName, Dictionary<string, object> info)
	{
	}

	public virtual void TrackPurchase(string productId, string productPrice, string productCurrencyCode)
	{
	}

	public virtual void TrackAppLaunch()
	{
	}
}
