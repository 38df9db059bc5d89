using System;
using System.Collections.Generic;
using IXDETIX.Network;

/// <summary>
/// The game's settings from the server: the rewards for reaching each level.
/// </summary>
public class GameData : StaticData<GameData, GameDataResponse>
{
	private List<GameDataResponse.LevelUpRewards> levelUpRewards = new List<GameDataResponse.LevelUpRewards>();

	/// <summary>
	/// The rewards of every level above lastLevel up to newLevel, looked up in the rewards
	/// catalogue (ids it does not hold are left out).
	/// </summary>
	public List<RewardItem> GetLevelUpRewardsForLevels(int newLevel, int lastLevel)
	{
		List<RewardItem> rewards = new List<RewardItem>();
		foreach (GameDataResponse.LevelUpRewards level in levelUpRewards)
		{
			if (level.level > lastLevel && level.level <= newLevel)
			{
				foreach (int id in level.rewardsIds)
				{
					RewardItem reward = RewardsData.Instance.GetReward(id);
					if (reward != null)
					{
						rewards.Add(reward);
					}
				}
			}
		}

		return rewards;
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(GameDataResponse response)
	{
		if (response == null || response.levelUpRewards == null)
		{
			return ParsingDataErrorCode;
		}

		levelUpRewards = new List<GameDataResponse.LevelUpRewards>(response.levelUpRewards);
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<GameDataResponse>(target, ERestMethodType.GetGameData, (response, error) => callback.SafeInvoke(response, error));
	}
}
