using System;
using System.Collections.Generic;
using IXDETIX.Network;

/// <summary>
/// The account's subscriptions by type, as the server last sent them.
/// </summary>
public class SubscriptionsData : StaticData<SubscriptionsData, SubscriptionsDataResponse>
{
	public Dictionary<ESubscriptionType, SubscriptionsDataResponse.SubscriptionItem> SubscriptionDictionary { get; private set; }

	/// <summary>
	/// Loads the subscriptions again; the callback, unless its target is a destroyed object, gets
	/// null or the error.
	/// </summary>
	public void GetData(object target, Action<ErrorResponse> callback)
	{
		LoadStaticData(error =>
		{
			if (!(target is UnityEngine.Object) || (UnityEngine.Object)target != null)
			{
				callback.SafeInvoke(error);
			}
		});
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(SubscriptionsDataResponse response)
	{
		if (response == null || response.subscriptions == null)
		{
			return ParsingDataErrorCode;
		}

		SubscriptionDictionary = new Dictionary<ESubscriptionType, SubscriptionsDataResponse.SubscriptionItem>();
		foreach (SubscriptionsDataResponse.SubscriptionItem item in response.subscriptions)
		{
			SubscriptionDictionary[item.type] = item;
		}

		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<SubscriptionsDataResponse>(target, ERestMethodType.GetSubscriptions, (response, error) => callback.SafeInvoke(response, error));
	}
}
