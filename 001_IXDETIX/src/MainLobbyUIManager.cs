/// <summary>
/// The main lobby screen (ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME), where the game starts and to
/// which popping the last screen returns.
/// </summary>
public class MainLobbyUIManager : ScreenUIManager
{
}
