using System;
using UnityEngine;

/// <summary>
/// The top bar's money counters: soft and hard money from UserData, and where flying coins land.
/// </summary>
[Serializable]
public class MoneyUIController
{
	[SerializeField]
	protected UnityUICounter softMoneyCounter;

	[SerializeField]
	protected UnityUICounter hardMoneyCounter;

	public UnityUICounter SoftMoneyCounter
	{
		get { return softMoneyCounter; }
	}

	public UnityUICounter HardMoneyCounter
	{
		get { return hardMoneyCounter; }
	}

	public Vector3 FlySoftMoneyTargetPosition
	{
		get { return softMoneyCounter.CachedTransform.position; }
	}

	public Vector3 FlyHardMoneyTargetPosition
	{
		get { return hardMoneyCounter.CachedTransform.position; }
	}

	// Counts up (animated) or sets the counter of the money type to the account's balance.
	public void UpdateMoneyCount(bool animated, EMoneyType moneyType)
	{
		bool hard = moneyType == EMoneyType.Hard;
		UnityUICounter counter = hard ? hardMoneyCounter : softMoneyCounter;
		counter.SetCount(UserData.Instance.GetMoneyCount(hard ? EMoneyType.Hard : EMoneyType.Soft), animated ? 0.75f : 0f, 0f);
	}
}
