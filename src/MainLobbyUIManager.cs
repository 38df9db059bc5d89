using UnityEngine;

/// <summary>
/// The main lobby screen (ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME), where the game starts and to
/// which popping the last screen returns. It holds the lobby's widgets (free gift, ratings, pack
/// offer, active offers, perks) under the top bar, and a button for each screen it leads to.
/// </summary>
public class MainLobbyUIManager : ScreenUIManager
{
	private const string FREE_GIFT_BUTTON_TITLE = "MainLobby_FreeGiftButton";
	private const string RATINGS_BUTTON_TITLE = "MainLobby_RatingsButton";

	// The shop item an offer in the lobby is about to buy.
	public ShopItem purchaseShopItem;

	[SerializeField]
	protected UILobbyFreeGiftWidget freeGiftWidget;

	[SerializeField]
	protected RatingsUIButton ratingsButton;

	[SerializeField]
	protected UIOfferWidget offerWidget;

	[SerializeField]
	protected OffersUIWidget offersWidget;

	[SerializeField]
	protected UIPerksLobbyWidget perksWidget;

	[SerializeField]
	protected UIButtonExt playButton;

	[SerializeField]
	protected UIButtonExt freeGiftButton;

	[SerializeField]
	protected UIButtonExt ratingsScreenButton;

	protected override void Awake()
	{
		base.Awake();
		EventDelegate.Set(playButton.onClick, ScreensManager.Instance.PushGameModesScreen);
		EventDelegate.Set(freeGiftButton.onClick, ScreensManager.Instance.PushFreeGiftScreen);
		EventDelegate.Set(ratingsScreenButton.onClick, ScreensManager.Instance.PushRatingsScreen);
		// A perk chosen in the perks table goes into the slot the table was opened for; a perk's plus button offers its
		// pack, bought as an offer is.
		perksWidget.onTableCellClickedDelegates = (perkType, slotId) =>
		{
			PerkData.Instance.ActivatePerk(slotId, perkType);
			perksWidget.HidePerksTable();
		};
		perksWidget.onTableCellPlusBtnClickedDelegates = perkType =>
		{
			purchaseShopItem = PerkShopData.Instance.GetSufficientShopItem((int)perkType);
			UIPerkBuyAlertView.ShowAlert(perkType, gameObject, "OnUIOfferAlertView");
		};
	}

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		TopBarUIManager.Instance.Show();
		TopBarUIManager.Instance.HideBackButton();
		playButton.InitializeWidgetWithTitleSafely(GameStrings.Common_Play);
		freeGiftButton.InitializeWidgetWithTitleSafely(FREE_GIFT_BUTTON_TITLE);
		ratingsScreenButton.InitializeWidgetWithTitleSafely(RATINGS_BUTTON_TITLE);
		offerWidget.Setup();
		perksWidget.Setup();
	}

	/// <summary>
	/// The answer of the offer alert (and the perk buy alert): the first button buys the item, with
	/// real money through the store, else with game money; the perks table and slots show the new
	/// counts.
	/// </summary>
	private void OnUIOfferAlertView(int buttonIndex)
	{
		if (buttonIndex != 0 || purchaseShopItem == null)
		{
			return;
		}

		if (purchaseShopItem.MoneyType == EMoneyType.Money)
		{
			InAppPurchasesManager.PurchaseProductById(purchaseShopItem.name);
		}
		else if (UserData.Instance.HasEnoughMoneyFor(purchaseShopItem))
		{
			purchaseShopItem.Purchase(1, () =>
			{
				perksWidget.UpdatePerksTable();
				PerkData.Instance.PerkSlots.ForEach(slot => perksWidget.UpdateSlot(slot.Id, false));
			});
		}
		else
		{
			ResolveNotEnoughMoney((int)purchaseShopItem.Price, purchaseShopItem.MoneyType);
		}
	}
}
