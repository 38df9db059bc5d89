/// <summary>
/// How a round ended for the player, under the names of three versions, which are one result each. 0
/// is no result yet.
/// </summary>
public enum EGameResultType
{
	Lose = 1,
	Draw = 2,
	Win = 3,
	RESULT_DEFEAT = Lose,
	RESULT_DRAW = Draw,
	RESULT_WIN = Win,
	EGRT_Win = Win,
}
