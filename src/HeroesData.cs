/*
 * Holds the hero catalogue that GetStaticData fetches over REST; InitWithDataResponse keeps the
 * response's list, and GetHeroData searches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The hero catalogue.
/// </summary>
public class HeroesData : StaticData<HeroesData, HeroesDataResponse>
{
	private List<HeroItem> heroes = new List<HeroItem>();

	/// <summary>
	/// Null for a hero not in the catalogue.
	/// </summary>
	public HeroItem GetHeroData(EHeroType heroType)
	{
		// A linear search for the first match, so if a hero type appears twice, the earlier entry
		// wins.
		return heroes.FirstOrDefault(h => h.HeroType == heroType);
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(HeroesDataResponse response)
	{
		if (response == null || response.heroes == null)
		{
			// A missing response or list keeps the previous catalogue and reports
			// ParsingDataErrorCode.
			return ParsingDataErrorCode;
		}

		heroes = response.heroes;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<HeroesDataResponse>(target, ERestMethodType.GetHeroesData, (response, error) => callback.SafeInvoke(response, error));
	}
}
