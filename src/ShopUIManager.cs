using UnityEngine;

/// <summary>
/// The shop screen under Root (the festival shop derives from it): the backgrounds of its product
/// cells, and SetupUI to rebuild it.
/// </summary>
public abstract class ShopUIManager : ScreenUIManager
{
	public const string DefaultCellBgSpriteName = "shop_cell_bg";
	public const string SelectedCellBgSpriteName = "shop_cell_bg_selected";
	public const string PremiumCellBgSpriteName = "shop_cell_bg_premium";

	private static ShopUIManager instance = null;

	//PUBLIC FIELDS
	public static ShopUIManager Instance {
		get {
			if (instance == null) {
				var go = GameObject.Find("Root");
				if (go) {
					instance = go.GetComponentInChildren<ShopUIManager>(true);
				}
			}
			return instance;
		}
	}

	public abstract void SetupUI();
}
