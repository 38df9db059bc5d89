/*
 * Fills a fixed row of offer cells from the active pack offers, and hands a clicked offer to the
 * parent lobby manager for purchase. Enabling the widget refreshes the cells and subscribes to
 * active-offers messages. Disabling it unsubscribes. Each message repeats the refresh, so the
 * cells follow the latest offer list. A click looks up the shop item and, when it is found, opens
 * an offer alert on the parent.
 */
using SyvaNix.Common;
using UnityEngine;

public class OffersUIWidget : CachedMonoBehaviour
{
    #region Inspector - Variables

    /// <summary>
    /// Cells are matched to offers by index, so the order of this array sets which offer each cell
    /// shows.
    /// </summary>
    [SerializeField]
    protected OfferSuggestCellUIController[] offersSells;
    #endregion // Inspector - Variables

    #region Cached Controllers

    protected MainLobbyUIManager ParentUIManager
    {
        get
        {
            // The result is cached after the first lookup. While no parent manager is found it
            // stays null, so every read searches again.
            if (parentUIManager == null)
            {
                parentUIManager = GetComponentInParent<MainLobbyUIManager>();
            }
            return parentUIManager;
        }
    }
    private MainLobbyUIManager parentUIManager;

    #endregion // Cached Controllers
    
    #region Unity methods
    
    private void OnEnable()
    {
        SetupAllEventListeners();
    }
    
    private void OnDisable()
    {
        RemoveAllEventListeners();
    }
    
    #endregion // Unity methods

    #region Event listeners
    
    private void SetupAllEventListeners()
    {
        // Refreshing before attaching the listener makes the cells show current data even if no
        // message arrives while the widget is enabled.
        UpdateWidgetCells();
        MessageSystem.AttachListener<OnActiveOffersReceivedMessage>(OnActiveOffersReceived);
    }
    
    private void RemoveAllEventListeners()
    {
        MessageSystem.DetachListener<OnActiveOffersReceivedMessage>(OnActiveOffersReceived);
    }

    private void OnActiveOffersReceived(OnActiveOffersReceivedMessage message)
    {
        UpdateWidgetCells();
    }
    
    #endregion // Event listeners

    #region Methods

    public void UpdateWidgetCells()
    {
        var activeOffers = PackOfferData.Instance.ActiveOffers;
        // Offers are shown only once in-app purchases are initialized, because the prices come
        // from store data.
        if (activeOffers != null && activeOffers.Length > 0 && UnityInAppPurchasesManager.Instance.IsInitialized)
        {
            var offersLength = activeOffers.Length;
            // Cells beyond the number of offers are hidden. Offers beyond the number of cells are
            // never shown.
            for (int i = 0, imax = offersSells.Length; i < imax; i++)
            {
                if (i < offersLength)
                {
                    offersSells[i].Setup(activeOffers[i]);
                    offersSells[i].gameObject.SetActive(true);
                    // Assigning with = rather than += keeps exactly one handler on each cell
                    // across repeated refreshes.
                    offersSells[i].onCellClicked = OnOfferCellClicked;
                }
                else
                {
                    offersSells[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Only the cells are hidden, and the widget object itself stays active.
            HideWidget();
        }
    }

    public void HideWidget()
    {
        foreach (var offerSell in offersSells)
        {
            offerSell.gameObject.SetActive(false);
        }
    }

    private void OnOfferCellClicked(OfferSuggestCellUIController offerSuggestCellUIController)
    {
        if (ParentUIManager)
        {
            // The item is looked up again by name and stored on the parent manager, where the
            // alert's "OnUIOfferAlertView" callback presumably reads it.
            ParentUIManager.purchaseShopItem = ShopData.Instance.GetShopItemByName(offerSuggestCellUIController.OfferData.shopItemName);
            // If the name no longer matches a shop item, the stored item is left null and no alert
            // opens.
            if (ParentUIManager.purchaseShopItem != null)
            {
                UIOfferAlertViewController.ShowAlert(ParentUIManager.purchaseShopItem, ParentUIManager.CachedGameObject, "OnUIOfferAlertView");  
            }
        }
    }

    #endregion // Methods
}
