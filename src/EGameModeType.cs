/// <summary>
/// The kinds of match. The server names them by these names; -1 stands for no mode chosen. The
/// training round goes under the names of several versions, which are one mode.
/// </summary>
public enum EGameModeType
{
	None = 0,
	GAME_MODE_FFA = 1,
	GAME_MODE_TDM = 2,
	GAME_MODE_KING = 3,
	Cup = 4,
	Frenzy = 5,
	TutorialGame = 6,
	TUTORIAL = TutorialGame,
	TRAINING = TutorialGame,
	TRAINING_MODE = TutorialGame,
	CAMPAIGN = 10,
}
