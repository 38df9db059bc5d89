using System;
using AppodealAds.Unity.Api;

/// <summary>
/// The game's side of the ad network. A rewarded video is asked for with TryToLoadRewardableVideoAd
/// (loaded or not loaded is told through the events), then shown with ShowRewardableVideoAd: a video
/// watched to its end reports its reward through onRewardedVideoFinished before
/// onRewardableVideoAdClosed, and RewardableVideoAdFinished keeps that outcome until the next show.
/// Interstitials and the bottom banner show only while AdsData allows them.
/// </summary>
public class AdvertiseManager : GameObjectSingletone<AdvertiseManager>
{
	public event Action onRewardableVideoAdLoaded;
	public event Action onRewardableVideoAdNotLoaded;
	public event Action onRewardableVideoAdClosed;
	public event Action<int, string> onRewardedVideoFinished;
	public event Action onInterstitialAdShown;
	public event Action onInterstitialAdClosed;
	/// <summary>
	/// Raised when the player confirms the iSmartNews review offer; nothing in this build shows that
	/// offer yet.
	/// </summary>
	public event Action onUserConfirmiSmartNewsReview;

	private string videoPlacement = string.Empty;

	public bool RewardableVideoAdFinished { get; private set; }

	public bool HasBottomBanner
	{
		get { return Appodeal.IsBannerShown; }
	}

	/// <summary>
	/// The placement (the ad type's name) is kept for the show. A video loaded already is told at
	/// once.
	/// </summary>
	public void TryToLoadRewardableVideoAd(string placement)
	{
		videoPlacement = placement;
		if (Appodeal.IsRewardedVideoLoaded)
		{
			onRewardableVideoAdLoaded.SafeInvoke();
			return;
		}

		Appodeal.LoadRewardedVideo(() => onRewardableVideoAdLoaded.SafeInvoke(), () => onRewardableVideoAdNotLoaded.SafeInvoke());
	}

	/// <summary>
	/// Shows the loaded video under the placement given, or else the one it was loaded for.
	/// </summary>
	public void ShowRewardableVideoAd(string placement = null)
	{
		RewardableVideoAdFinished = false;
		Appodeal.ShowRewardedVideo(placement ?? videoPlacement, (amount, name) =>
		{
			RewardableVideoAdFinished = true;
			onRewardedVideoFinished.SafeInvoke(amount, name);
		}, () => onRewardableVideoAdClosed.SafeInvoke());
	}

	/// <summary>
	/// Shows an interstitial if AdsData allows one; false when it does not.
	/// </summary>
	public bool TryToShowInterstitialAd()
	{
		if (!AdsData.Instance.CanShowInterstitial)
		{
			return false;
		}

		Appodeal.ShowInterstitial(() => onInterstitialAdShown.SafeInvoke(), () => onInterstitialAdClosed.SafeInvoke());
		return true;
	}

	public void TryToShowBottomBanner()
	{
		if (AdsData.Instance.CanShowBanner)
		{
			Appodeal.ShowBanner();
		}
	}

	public void HideBottomBanner()
	{
		Appodeal.HideBanner();
	}
}
