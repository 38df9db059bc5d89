/*
 * Shows a pack offer cell with an icon, a price and a countdown from the active offer timers.
 * While the cell is enabled it is registered for updates, and its timer label is rewritten
 * whenever the whole seconds left change. Clicks are forwarded to onCellClicked with the cell
 * itself as the argument.
 */
using Extensions;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class OfferSuggestCellUIController : CachedMonoBehaviour, IUpdated
{
    #region Delegates
    public delegate void OnCellClickedDelegate(OfferSuggestCellUIController offerSuggestCellUIController);
    #endregion // Delegates
    
    #region Inspector variables
    
    [SerializeField]
    protected Button offerCellButton;

    [SerializeField]
    protected Image offerIconImage;

    [SerializeField]
    protected Text offerTimerTextLabel;
    
    [SerializeField]
    protected Text offerPriceTextLabel;
    
    #endregion //Inspector variables

    #region Members

    private int lastLeftSeconds;
    
    private PackOfferItem offerData;
    
    #endregion // Members

    #region Properties

    public PackOfferItem OfferData
    {
        get { return offerData; }
    }

    /// <summary>
    /// Uses Unity's bool conversion of this, so it turns false once the component is destroyed.
    /// </summary>
    public bool IsActive
    {
        get
        {
            return this;
        }
    }
    
    #endregion // Properties
    
    public OnCellClickedDelegate onCellClicked;

    public void Setup(PackOfferItem offerData)
    {
        this.offerData = offerData;
        
        var realOfferShopItem = ShopData.Instance.GetShopItemByName(offerData.shopItemName);
        
        // When the shop item isn't found, the icon, price and timer are all hidden and nothing
        // else is set.
        offerIconImage.gameObject.SetActive(realOfferShopItem != null);
        offerPriceTextLabel.gameObject.SetActive(realOfferShopItem != null);
        offerTimerTextLabel.gameObject.SetActive(realOfferShopItem != null);
        
        if (realOfferShopItem != null)
        {
            var offerSpriteName = ResourcesStrings.GetShopItemSpriteName(realOfferShopItem.Id);
            offerIconImage.sprite = SpritesData.Instance.GetShopSprite(offerSpriteName);
            offerPriceTextLabel.InitializeLabelWithTextSafely(realOfferShopItem.StoreData.storePriceLabel);
            // The timer label is shown only when an active timer exists for this offer's id.
            if (PackOfferData.Instance.ActiveOffersTimers != null && PackOfferData.Instance.ActiveOffersTimers.ContainsKey(offerData.id))
            {
                offerTimerTextLabel.gameObject.SetActive(true);
                offerTimerTextLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(PackOfferData.Instance.ActiveOffersTimers[offerData.id].GetLeftSecond()));
            }
            else
            {
                offerTimerTextLabel.gameObject.SetActive(false);
            }
        }
    }

    private void OnEnable()
    {
        // Added here and removed in OnDisable, so each enable attaches exactly one click listener.
        offerCellButton.onClick.AddListener(OnCellClicked);
        
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.RegisterUpdateObject(this);
        }
    }

    private void OnDisable()
    {
        offerCellButton.onClick.RemoveListener(OnCellClicked);
        
        if (MonobehaviourManager.Instance)
        {
            MonobehaviourManager.Instance.UnregisterUpdateObject(this);
        }
    }

    public void UpdateObject()
    {
        // Comparing with lastLeftSeconds rewrites the label only when the seconds value changes,
        // not on every update.
        if (offerData != null
            && PackOfferData.Instance.ActiveOffersTimers != null
            && PackOfferData.Instance.ActiveOffersTimers.ContainsKey(offerData.id)
            && lastLeftSeconds != PackOfferData.Instance.ActiveOffersTimers[offerData.id].GetLeftSecond())
        {
            lastLeftSeconds = PackOfferData.Instance.ActiveOffersTimers[offerData.id].GetLeftSecond();
            offerTimerTextLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(lastLeftSeconds));
        }
    }

    public void OnCellClicked()
    {
        if (onCellClicked != null)
        {
            onCellClicked(this);
        }
    }
}
