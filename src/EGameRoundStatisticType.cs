/// <summary>
/// Figures of a round's result: what it earned and what was done.
/// </summary>
public enum EGameRoundStatisticType
{
	ScoreExpPoints = 0,
	ScoreRatingPoints = 1,
	ScoreMoneySoft = 2,
	DestroyedTanksCount = 3,
}
