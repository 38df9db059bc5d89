using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The leagues and their ranks. A rank covers the rank points from its start up to the next
/// rank's; the top rank, with no next rank, covers every point above its start.
/// </summary>
public class LeaguesData : StaticData<LeaguesData, LeaguesDataResponse>
{
	private List<LeagueItem> leagues = new List<LeagueItem>();

	/// <summary>
	/// The rank that holds the points, or null.
	/// </summary>
	public RankItem GetRankFromRankPoints(int rankPoints)
	{
		List<RankItem> ranks = leagues.SelectMany(league => league.ranks).ToList();
		return ranks.Find(rank => rank.CorrectWithPoints(rankPoints)) ?? ranks.Find(rank => rank.ratingToNextRank <= 0 && rankPoints >= rank.ratingFrom);
	}

	/// <summary>
	/// The league the rank belongs to, or null.
	/// </summary>
	public LeagueItem GetLeagueFromRank(RankItem rank)
	{
		return rank != null ? leagues.Find(league => league.ranks.Exists(r => r.id == rank.id)) : null;
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(LeaguesDataResponse response)
	{
		if (response == null || response.leagues == null)
		{
			return ParsingDataErrorCode;
		}

		leagues = new List<LeagueItem>(response.leagues);
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<LeaguesDataResponse>(target, ERestMethodType.GetLeaguesData, (response, error) => callback.SafeInvoke(response, error));
	}
}
