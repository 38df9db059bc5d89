/// <summary>
/// How a round ended for the player, under the names of three versions. 0 is no result yet.
/// </summary>
public enum EGameResultType
{
	Lose = 1,
	Draw = 2,
	Win = 3,
	RESULT_DEFEAT = 4,
	RESULT_DRAW = 5,
	RESULT_WIN = 6,
	EGRT_Win = 7,
}
