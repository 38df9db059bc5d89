using System;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// What ads may be shown: the state of each rewarded ad type, asked of the server each time, and
/// whether interstitials and the banner may show (not once the account holds the no-ads reward).
/// </summary>
public class AdsData : GameObjectSingletone<AdsData>
{
	public bool CanShowInterstitial
	{
		get { return !HasNoAds; }
	}

	public bool CanShowBanner
	{
		get { return !HasNoAds; }
	}

	public bool CanShowInterstitialOrBanner
	{
		get { return CanShowInterstitial || CanShowBanner; }
	}

	/// <summary>
	/// What confirming the iSmartNews review gives (AdvertiseManager.onUserConfirmiSmartNewsReview);
	/// nothing offers that review here, so it stays empty.
	/// </summary>
	public RewardItem smartNewsReviewReward = new RewardItem();

	private static bool HasNoAds
	{
		get { return InventoryData.Instance.GetItemsByType(EEntityType.DISABLE_ADV).Count > 0; }
	}

	/// <summary>
	/// Asks the server for the ad type's state; the callback gets it, or null when the server has
	/// none for the type or the call fails.
	/// </summary>
	public void GetAdState(EAdType adType, Action<AdsState> callback)
	{
		RestAPICore.GetAdsStates(this, (response, error) =>
		{
			AdsState adsState = null;
			if (error != null)
			{
				LogWraper.LogError("AdsData: GetAdState: " + error);
			}
			else if (response != null && response.adsStates != null)
			{
				adsState = response.adsStates.FirstOrDefault(s => s.id == (int)adType);
			}

			callback.SafeInvoke(adsState);
		});
	}

	/// <summary>
	/// Whether the server lets the ad type be offered now.
	/// </summary>
	public void GetAdState(EAdType adType, Action<bool> callback)
	{
		GetAdState(adType, (AdsState adsState) => callback.SafeInvoke(adsState != null && adsState.state));
	}
}
