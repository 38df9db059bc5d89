/*
 * Shows a timed in-app purchase offer button, runs its countdown, and turns a tap into a buy alert
 * and then a store purchase. Setup reads the current offer from the PackOfferData singleton, picks
 * the sprite for its type, starts a Timer, and fires the appeared or absent callback. A tap only
 * sets offerWasClicked and reloads the product list. When the reload finishes,
 * OnInAppPurchasesProductsListReloaded acts only if that flag is set: it shows an error or the buy
 * alert, and the alert's answer comes back to OnOfferInAppPurchaseAlert. A completed purchase that
 * matches the offer's product finishes the offer and reruns Setup, while Update ticks the timer
 * and swaps to the last-chance group at zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Extensions;

public class UIOfferWidget : CachedMonoBehaviour 
{

	public delegate void OnOfferInAppPurchaseOpenedDelegate ();
	public OnOfferInAppPurchaseOpenedDelegate onOfferInAppPurchaseOpened;

	public delegate void OnOfferInAppPurchaseCompletedDelegate ();
	public OnOfferInAppPurchaseCompletedDelegate onOfferInAppPurchaseCompleted;

	public delegate void OnOfferInAppPurchaseClosedDelegate (int pressedKeyId);
	public OnOfferInAppPurchaseClosedDelegate onOfferInAppPurchaseClosed;

	public delegate void OnOfferInAppPurchaseAppearedDelegate ();
	public OnOfferInAppPurchaseAppearedDelegate onOfferInAppPurchaseAppeared;


	public delegate void OnOfferInAppPurchaseAbsentDelegate();
	public OnOfferInAppPurchaseAbsentDelegate onOfferInAppPurchaseAbsent;

	[SerializeField]
	protected GameObject offerObject;

	[SerializeField]
	protected UIButtonExt offerButton;

	[SerializeField]
	protected UISprite offerSprite;

	[SerializeField]
	protected UILabel offerTimerLabel;

	[SerializeField]
	protected GameObject lastChanceGroup;

	[SerializeField]
	protected UILabel lastChanceLabel;

	/// <summary>
	/// Set by a tap and cleared after the next product-list reload, so reloads started elsewhere do
	/// not open the buy alert.
	/// </summary>
	bool offerWasClicked = false;

	/// <summary>
	/// Setup indexes this map directly with the offer type, so an offer type that is not listed
	/// here throws KeyNotFoundException.
	/// </summary>
	private Dictionary<EOffersType, string> offersSpriteNames;

	Timer offerTimer = null;

	public bool IsActive
	{
		get
		{
			return NGUITools.GetActive(offerObject);
		}
	}

	/// <summary>
	/// The offer on show, or null when there is none or after OnDisable; while it is null the
	/// purchase-completed handler ignores every purchase.
	/// </summary>
	PackOfferItem offetItem = null;

	string OfferTimerString()
	{
		// The timer is null until Setup finds an offer, and the label text is then empty.
		if (offerTimer == null) 
		{
			return string.Empty;
		}

		return StringTools.FloatTimeTo24hTextFormat(offerTimer.GetLeftSecond(), GameStrings.GetLocalizedString(GameStrings.TimeDays), GameStrings.GetLocalizedString(GameStrings.TimeHour), GameStrings.GetLocalizedString(GameStrings.TimeMinutes), GameStrings.GetLocalizedString(GameStrings.TimeSeconds));
	}

	/// <summary>
	/// Filling the map in the constructor makes it exist before any Unity callback such as Start or
	/// OnEnable can run.
	/// </summary>
	public UIOfferWidget()
	{
		this.offersSpriteNames = new Dictionary< EOffersType, string > ()
		{
			{ EOffersType.MINEI_OFFER, "Offer_1"} ,
			{ EOffersType.CHESTS_OFFER , "Offer_2"} ,
			{ EOffersType.MONSTERS_OFFER, "Offer_3"} ,
			{ EOffersType.BARRELS_OFFER, "Offer_4"} 
		} ;
	}

	void Start()
	{
		offerButton.onClick.Add(new EventDelegate(OnOfferClick));
	}

	void OnOfferClick()
	{
		offerWasClicked = true;
		// The buy alert is not shown here; it opens later from the reload callback once the
		// product list is fresh.
		InAppPurchasesManager.ReloadProductList();

	}

    public void Setup()
    {
        // The widget is hidden first, so it stays hidden when the singleton is missing or no offer
        // is current.
        NGUITools.SetActive(offerObject, false);

        if (GameObjectSingletone<PackOfferData>.Instance != null)
        {
            offetItem = GameObjectSingletone<PackOfferData>.Instance.CurrentShowOffer;
            if (offetItem != null)
            {
                lastChanceLabel.text = GameStrings.GetLocalizedString(GameStrings.Offers_LastChanceTitle);
            
                NGUITools.SetActive(offerObject, true);
                NGUITools.SetActive(lastChanceGroup, false);
                NGUITools.SetActive(offerTimerLabel.gameObject, true);

                offerButton.normalSprite = offersSpriteNames[offetItem.Type];
                offerSprite.spriteName = offersSpriteNames[offetItem.Type];
                offerSprite.MakePixelPerfect();

                // This is the seconds left until the offer's end time, minus one. For example,
                // 3600.5 s left gives a 3599.5 s timer. An end time already in the past gives a
                // negative value, and Update then shows the last-chance group at once.
                double secondsLeft = (offetItem.GetEndShowOfferTime() - GameObjectSingletone<PackOfferData>.Instance.Now()).TotalSeconds - 1.0;
                offerTimer = new Timer((float)secondsLeft, Timer.ETimerState.Runned, null, 1);

                if (onOfferInAppPurchaseAppeared != null)
                {
                    onOfferInAppPurchaseAppeared();
                }
            }
            else
            {
                if (onOfferInAppPurchaseAbsent != null)
                {
                    onOfferInAppPurchaseAbsent();
                }
            }
        }
    }

	public void Refresh()
	{
        NGUITools.SetActive(offerObject, false);

        NGUITools.SetActive(lastChanceGroup, true);
        NGUITools.SetActive(offerTimerLabel.gameObject, false);
	}

	void OnEnable()
	{
		InAppPurchasesManager.Instance.purchaseCompletedEvent += OnInAppPurchaseCompleted;
		// Removing the handler before adding it means a repeated OnEnable leaves only one
		// registration for the reload event.
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;

		GameObjectSingletone<PackOfferData>.Instance.Init();
	}

	void OnDisable()
	{
		InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
		InAppPurchasesManager.Instance.purchaseCompletedEvent -= OnInAppPurchaseCompleted;

        // With the offer cleared, purchase completions are ignored until Setup runs again.
        offetItem = null;
	}

    void OnApplicationPause(bool paused)
    {
        // On resume, Setup rereads the offer and the remaining time, because the timer did not
        // count down while the app was paused.
        if(!paused)
        {
            Setup();
        }
    }

	protected virtual void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
	{
		// Only a purchase whose store product id equals the product mapped to the shown offer's
		// type finishes the offer.
		if(offetItem != null && string.Compare(purchaseProduct.StoreProductId, GameObjectSingletone<PackOfferData>.Instance.OffersInAppsProducts[offetItem.Type].StoreProductId) == 0)
		{
			GameObjectSingletone<PackOfferData>.Instance.FinishCurrentOffer();

			// After FinishCurrentOffer, Setup shows whatever offer is now current, or hides the
			// widget and fires the absent callback.
			Setup();

			if(onOfferInAppPurchaseCompleted != null)
			{
				onOfferInAppPurchaseCompleted();
			}
		}
	}

	void Update()
	{
		if (offerTimer != null)
		{
			if (offerTimer.GetLeftSecond() > 0.0f)
			{
				offerTimer.UpdateTime();
				offerTimerLabel.text = OfferTimerString();
			}
			else
			{
				// This check makes the swap happen once instead of on every frame after the timer
				// runs out.
				if(!NGUITools.GetActive(lastChanceGroup))
				{
					NGUITools.SetActive(offerTimerLabel.gameObject, false);
					NGUITools.SetActive(lastChanceGroup, true);
				}
			}
		}
	}

	void OnInAppPurchasesProductsListReloaded(string error)
	{
		if(offerWasClicked)
		{
			if (!string.IsNullOrEmpty (error)) 
			{
				string errorMessage = GameStrings.GetLocalizedString (GameStrings.InAppPurchase_GetProductsListErrorAV_Message);
				// INIT_ERROR gets its own message; any other non-empty error uses the generic
				// product-list message.
				if (error == InAppPurchasesManager.INIT_ERROR) 
				{
					errorMessage = GameStrings.GetLocalizedString (GameStrings.InAppPurchase_InitError_Message);
				}

				ScreenUIManager screenUIManager = ScreensManager.Instance.ActiveScreen.GetComponent<ScreenUIManager>();
				screenUIManager.ShowInAppPurchasesNotAvailableAlertView (errorMessage);
				
			} 
			else if (offetItem != null) 
			{
				if(onOfferInAppPurchaseOpened != null)
				{
					onOfferInAppPurchaseOpened();
				}

				// The alert is given this GameObject and the method name as a string, so that
				// string must keep matching OnOfferInAppPurchaseAlert below, which receives the
				// pressed key.
				UIBuyOfferAlertView.ShowAlert(offetItem, GameObjectSingletone<PackOfferData>.Instance.OffersInAppsProducts[offetItem.Type] , gameObject, "OnOfferInAppPurchaseAlert");
			}

			// The flag is cleared on both branches, so one tap opens at most one alert or error.
			offerWasClicked = false;
		}
	}

	void OnOfferInAppPurchaseAlert(int keyIndex)
	{
		// Key 0 buys one unit of the offer's product, but only if the store lists it. Any other
		// key counts as a close and is passed to onOfferInAppPurchaseClosed.
		if(keyIndex == 0)
		{
			InAppPurchaseProduct inAppPurchaseProduct = InAppPurchasesManager.GetProduct(GameObjectSingletone<PackOfferData>.Instance.OffersInAppsProducts[offetItem.Type].StoreProductId);
			
			if(inAppPurchaseProduct != null)
			{
				InAppPurchasesManager.PurchaseProductById(inAppPurchaseProduct.StoreProductId, 1);
			}
		}
		else
		{
			if(onOfferInAppPurchaseClosed != null)
			{
				onOfferInAppPurchaseClosed(keyIndex);
			}
		}
	}
}
