/// <summary>
/// Where the match is. The live round goes under the names of several versions, which are one state.
/// </summary>
public enum EGameLogicState
{
	None = 0,
	Loading = 1,
	WaitingForRound = 2,
	InGame = 3,
	GameOver = 4,
	Playing = InGame,
	InGame_Playing = InGame,
	GameStarted = InGame,
}
