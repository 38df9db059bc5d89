/// <summary>
/// What the shop screens share: the backgrounds of their product cells.
/// </summary>
public abstract class ShopUIManager : ScreenUIManager
{
	public const string DefaultCellBgSpriteName = "shop_cell_bg";
	public const string SelectedCellBgSpriteName = "shop_cell_bg_selected";
	public const string PremiumCellBgSpriteName = "shop_cell_bg_premium";
}
