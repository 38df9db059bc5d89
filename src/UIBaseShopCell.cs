/*
 * Shows a ShopItem in a uGUI shop cell. Assigning ShopItem stores the item and runs Setup, which
 * fills in the title, buy text, cost, currency icon, item sprite and red point. Every button in
 * buttons raises onCellClicked and hides the red point. The red point is visible while the item's
 * id is in RedPointManager.NewShopItemsIds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBaseShopCell : CachedMonoBehaviour
{
	public delegate void OnCellClickedDelegate(UIBaseShopCell uiBaseShopCell);

	public OnCellClickedDelegate onCellClicked;

	protected ShopItem currentShopItem;

	public ShopItem ShopItem
	{
		get { return currentShopItem; }
		set
		{
			currentShopItem = value;
			Setup();
		}
	}

	/// <summary>
	/// Returns the same value as ShopItem but has no setter, so reading it never triggers Setup.
	/// </summary>
	public ShopItem CurrentShopItem { get { return currentShopItem; } }

	[SerializeField] protected Button[] buttons;
	[SerializeField] protected Transform redpointTransform;
	[SerializeField] protected Text titleTextLabel;
	[SerializeField] protected Text buyTextLabel;
	[SerializeField] protected Text costTextLabel;
	[SerializeField] protected Image cellImageLabel;
	[SerializeField] protected GameObject hardMoneyImage;
	[SerializeField] protected GameObject softMoneyImage;

	protected void OnEnable()
	{
		foreach (var button in buttons)
		{
			button.onClick.AddListener(OnCellClick);
		}
	}

	protected void OnDisable()
	{
		foreach (var button in buttons)
		{
			button.onClick.RemoveListener(OnCellClick);
		}
	}

	/// <summary>
	/// Needs a current item, since every step reads it directly.
	/// </summary>
	protected virtual void Setup()
    {
		titleTextLabel.InitializeLabelWithTextSafely(CurrentShopItem.name);
		buyTextLabel.InitializeLabelWithTextSafely(GameStrings.Shop_Buy, true);
		// Money-type items show the store's price label, and other types show the numeric price.
		costTextLabel.text = CurrentShopItem.MoneyType == EMoneyType.Money ? costTextLabel.text = CurrentShopItem.StoreData.storePriceLabel : CurrentShopItem.Price.ToString();

        // Both currency images are hidden for Money-type items.
        hardMoneyImage.SetActive(CurrentShopItem.MoneyType == EMoneyType.Hard);
		softMoneyImage.SetActive(CurrentShopItem.MoneyType == EMoneyType.Soft);

		string spriteName = ResourcesStrings.GetShopItemSpriteName(CurrentShopItem.Id);
		cellImageLabel.sprite = SpritesData.Instance.GetSpriteByName(spriteName);

        UpdateRedPoint();
    }

	/// <summary>
	/// Runs Setup again for the current item without reassigning it.
	/// </summary>
	public void Resetup()
	{
		Setup();
	}

	public void UpdateRedPoint()
	{
		redpointTransform.gameObject.SetActive(RedPointManager.NewShopItemsIds.Contains(CurrentShopItem.Id));
	}

	protected virtual void OnCellClick()
	{
		if (onCellClicked != null)
		{
			onCellClicked(this);
		}
        // This only hides the marker. NewShopItemsIds is not changed here, so the next
        // UpdateRedPoint or Setup shows it again if the id is still listed.
        redpointTransform.gameObject.SetActive(false);
    }
}
