using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offer of a store pack: its title, and its store price on the confirmation button; it can be
/// closed.
/// </summary>
public class UIOfferAlertViewController : UIMessageAlertViewController
{
	public void Show(ShopItem shopItem)
	{
		Show(GameStrings.Offers_OfferAlertTitle, shopItem.title, new KeyValuePair<string, string>(shopItem.StoreData.storePriceLabel, string.Empty), null, null);
	}

	public static void ShowAlert(ShopItem shopItem, GameObject alertEventsTarget, string alertCallbackMethod)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIOfferAlertViewController>(new object[] { shopItem }, alertEventsTarget, alertCallbackMethod, null, "Prefabs/UI/AlertViews/UIOfferAlertView", true);
	}
}
