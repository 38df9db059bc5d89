using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The rewards catalogue, and claiming rewards and ad rewards on the server.
/// </summary>
public class RewardsData : StaticData<RewardsData, RewardsDataResponse>
{
	private List<RewardItem> rewards = new List<RewardItem>();

	public RewardItem GetReward(int id)
	{
		return rewards.FirstOrDefault(r => r.id == id);
	}

	// The rewards with the ids, in their order; unknown ids are skipped.
	public List<RewardItem> GetRewards(List<int> ids)
	{
		return ids.Select(GetReward).Where(r => r != null).ToList();
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(RewardsDataResponse response)
	{
		if (response == null || response.rewards == null)
		{
			return ParsingDataErrorCode;
		}

		rewards = response.rewards;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<RewardsDataResponse>(target, ERestMethodType.GetRewardsData, (response, error) => callback.SafeInvoke(response, error));
	}

	/// <summary>
	/// Claims the rewards on the server; once it has given them, the account is updated and
	/// onCompleted runs. A refused claim is logged.
	/// </summary>
	public void ClaimRewards(string source, List<RewardItem> claimed, Action onCompleted)
	{
		string ids = string.Join(",", claimed.Select(r => r.id));
		RestAPICore.ClaimReward(this, ids, source, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("RewardsData: ClaimRewards: " + error);
				return;
			}

			UserData.Instance.UpdateAllWithMeResponse(source, response, true);
			onCompleted.SafeInvoke();
		});
	}

	public void ClaimAdsReward(EAdType adType, object target, Action<MeResponse, ErrorResponse> callback)
	{
		ClaimAdsReward(adType, target, true, true, callback);
	}

	/// <summary>
	/// Claims the reward for a watched ad; the account takes the server's reply (sending the new
	/// balances with notifyMoney) before the callback. With showLoading the loading indicator
	/// blocks input until the reply; a caller that shows its own passes false.
	/// </summary>
	public void ClaimAdsReward(EAdType adType, object target, bool showLoading, bool notifyMoney, Action<MeResponse, ErrorResponse> callback)
	{
		if (showLoading)
		{
			UILoadingIndicatorFactory.Show(true, true, null);
		}

		RestAPICore.GetAdsReward(target, (int)adType, (response, error) =>
		{
			if (showLoading)
			{
				UILoadingIndicatorFactory.Hide();
			}

			if (error == null)
			{
				UserData.Instance.UpdateAllWithMeResponse("adsReward", response, notifyMoney);
			}

			callback.SafeInvoke(response, error);
		});
	}
}
