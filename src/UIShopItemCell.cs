using UnityEngine;

/// <summary>
/// A shop item's cell: its icon, title and price; a click is passed on with the cell.
/// </summary>
public class UIShopItemCell : CachedMonoBehaviour
{
	public delegate void OnShopItemCellClickDelegate(UIShopItemCell sender);

	public OnShopItemCellClickDelegate onCellClickDelegates;

	public ShopItem shopItem;

	[SerializeField]
	protected UISprite iconSprite;
	[SerializeField]
	protected UILabel titleUILabel;
	[SerializeField]
	protected UIIconTitleWidget priceWidget;

	public void Setup(ShopItem item)
	{
		shopItem = item;
		iconSprite.spriteName = ResourcesStrings.GetShopItemSpriteName(item.Id);
		titleUILabel.InitializeLabelWithTextSafely(GameStrings.GetShopItemTitleKey(item.Id));
		// Store products show the store's price text; game money shows the price with its icon.
		if (item.MoneyType == EMoneyType.Money)
		{
			priceWidget.InitializeWidgetWithTitleSafely(item.StoreData.storePriceLabel, false);
		}
		else
		{
			priceWidget.InitializeWidgetWithIngameCurrencyPriceSafely((int)item.Price, ResourcesStrings.GetMoneyIconSpriteName(item.MoneyType));
		}
	}

	private void OnClick()
	{
		if (onCellClickDelegates != null)
		{
			onCellClickDelegates(this);
		}
	}
}
