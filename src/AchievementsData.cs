using System;
using System.Collections.Generic;
using IXDETIX.Network;
using SyvaNix.Common;

/// <summary>
/// The achievements catalogue; the account's progress in them is asked of the server each time.
/// </summary>
public class AchievementsData : StaticData<AchievementsData, AchievmentsDataResponse>
{
	private List<AchievementItem> achievements = new List<AchievementItem>();

	public AchievementItem GetAchievementById(int id)
	{
		return achievements.Find(achievement => achievement.id == id);
	}

	/// <summary>
	/// Loads the account's progress; the callback gets the states, or null when the call failed.
	/// </summary>
	public void GetAchievementsStates(Action<List<AchievementState>> callback)
	{
		RestAPICore.GetAchievmentProgress(this, (response, error) =>
		{
			if (error != null)
			{
				LogWraper.LogError("AchievementsData: GetAchievementsStates: " + error);
				callback.SafeInvoke(null);
				return;
			}

			callback.SafeInvoke(response.states ?? new List<AchievementState>());
		});
	}

	/// <summary>
	/// Calls onUnlocked if some achievement has a step completed and not yet claimed.
	/// </summary>
	public void IsThereAnyNewAchievementUnlocked(Action onUnlocked)
	{
		GetAchievementsStates(states =>
		{
			if (states != null && states.Exists(state => state.stepsCompleted > state.stepsClaimed))
			{
				onUnlocked.SafeInvoke();
			}
		});
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(AchievmentsDataResponse response)
	{
		if (response == null || response.achievements == null)
		{
			return ParsingDataErrorCode;
		}

		achievements = new List<AchievementItem>(response.achievements);
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<AchievmentsDataResponse>(target, ERestMethodType.GetAchievmentsData, (response, error) => callback.SafeInvoke(response, error));
	}
}
