/// <summary>
/// The kinds of match. The server names them by these names; -1 stands for no mode chosen.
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
	TUTORIAL = 7,
	TRAINING = 8,
	TRAINING_MODE = 9,
	CAMPAIGN = 10,
}
