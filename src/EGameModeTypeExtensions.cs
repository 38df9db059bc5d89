/// <summary>
/// Rules about game modes.
/// </summary>
public static class EGameModeTypeExtensions
{
	// A match against other players, as opposed to tutorials, training and the campaign.
	public static bool IsMultiplayerMode(this EGameModeType gameMode)
	{
		switch (gameMode)
		{
			case EGameModeType.GAME_MODE_FFA:
			case EGameModeType.GAME_MODE_TDM:
			case EGameModeType.GAME_MODE_KING:
			case EGameModeType.Cup:
			case EGameModeType.Frenzy:
				return true;
			default:
				return false;
		}
	}
}
