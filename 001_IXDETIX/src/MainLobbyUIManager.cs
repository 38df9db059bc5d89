using UnityEngine;

/// <summary>
/// The main lobby screen (ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME), where the game starts and to
/// which popping the last screen returns. It holds the lobby's widgets.
/// </summary>
public class MainLobbyUIManager : ScreenUIManager
{
	// The shop item an offer in the lobby is about to buy.
	public ShopItem purchaseShopItem;

	[SerializeField]
	protected UILobbyFreeGiftWidget freeGiftWidget;
}
