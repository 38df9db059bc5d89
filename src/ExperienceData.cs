/*
 * Holds the levels catalogue and looks up one level's item in it. GetStaticData requests the
 * experience reply and passes it, with any error, to the callback; InitWithDataResponse copies a
 * reply's level list, which GetExperienceItem then searches.
 */
using System;
using System.Collections.Generic;
using IXDETIX.Network;

/// <summary>
/// The levels catalogue: what reaching each level gives.
/// </summary>
public class ExperienceData : StaticData<ExperienceData, ExperienceDataResponse>
{
	private List<ExperienceDataResponse.ExperienceItem> levels = new List<ExperienceDataResponse.ExperienceItem>();

	/// <summary>
	/// The level's item, or null.
	/// </summary>
	public ExperienceDataResponse.ExperienceItem GetExperienceItem(int level)
	{
		// The search is linear and the first match wins, so a repeated level's later items are
		// never returned.
		return levels.Find(item => item.level == level);
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(ExperienceDataResponse response)
	{
		// A missing reply or level list leaves the earlier levels in place and reports the base
		// class's error code.
		if (response == null || response.levels == null)
		{
			return ParsingDataErrorCode;
		}

		levels = new List<ExperienceDataResponse.ExperienceItem>(response.levels);
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<ExperienceDataResponse>(target, ERestMethodType.GetExperienceData, (response, error) => callback.SafeInvoke(response, error));
	}
}
