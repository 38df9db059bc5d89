using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The last match's statistics, which the match fills when it ends: its mode and map, its result,
/// the medals and figures of the round, the lootbox it gave and what the end-game screen shows.
/// Before a match every figure is 0.
/// </summary>
public class GameStatisticsData : GameObjectSingletone<GameStatisticsData>
{
	public EGameModeType LastGameMode { get; set; }

	public int LastGameMapId { get; set; }

	public UIShowFlags LastGameUIShowFlags { get; set; }

	public EGameResultType RoundResult { get; set; }

	/// <summary>
	/// The lootbox the round gave; 0 when none.
	/// </summary>
	public int LootboxId { get; set; }

	public Dictionary<EGameMedalsType, int> RoundMedals { get; private set; } = new Dictionary<EGameMedalsType, int>();

	public Dictionary<EGameRoundStatisticType, int> RoundStatistics { get; private set; } = Enum.GetValues(typeof(EGameRoundStatisticType)).Cast<EGameRoundStatisticType>().ToDictionary(t => t, t => 0);
}
