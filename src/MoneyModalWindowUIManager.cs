using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal window with the money counters and the in-app products, beside the screens under Root.
/// It starts hidden, Show opens it with the counters, ShowProducts (its add-money button) with the
/// products too, which a screen pushed closes; a tap on a product buys it through the store.
/// </summary>
public class MoneyModalWindowUIManager : ModalWindowUIManager
{
	private static MoneyModalWindowUIManager instance;

	// Called when the products panel closes.
	public Action onProductsClosedDelegates;

	// panel with the in-app products
	[SerializeField]
	private GameObject productsPanel;

	[SerializeField]
	private MoneyInAppPurchaseWindow moneyWindow;

	[SerializeField]
	private UIButtonExt addMoneyButton;

	[SerializeField]
	private UIButtonExt closeButton;

	[SerializeField]
	private UILabel softMoneyLabel;

	[SerializeField]
	private UILabel hardMoneyLabel;

	public static MoneyModalWindowUIManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject root = GameObject.Find("Root");
				instance = root != null ? root.GetComponentInChildren<MoneyModalWindowUIManager>(true) : null;
				if (instance == null)
				{
					GameObject window = new GameObject(typeof(MoneyModalWindowUIManager).Name);
					window.SetActive(false);
					instance = window.AddComponent<MoneyModalWindowUIManager>();
				}
			}

			return instance;
		}
	}

	public bool IsProductScreenActive
	{
		get
		{
			return gameObject.activeSelf && productsPanel.activeSelf;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		foreach (Component part in new Component[] { moneyWindow.moneyPanel, moneyWindow.moneyScroll, moneyWindow.moneyGrid, closeButton })
		{
			part.transform.SetParent(productsPanel.transform, false);
		}

		EventDelegate.Set(addMoneyButton.onClick, ShowProducts);
		EventDelegate.Set(closeButton.onClick, HideProducts);

		// A product cell is a button; the grid keeps one as the template for the others.
		GameObject cell = new GameObject("ProductCell");
		cell.transform.SetParent(moneyWindow.moneyGrid.transform, false);
		cell.AddComponent<UIButtonExt>();
	}

	/// <summary>
	/// Opens the window with the money counters and its add-money button, without the products.
	/// </summary>
	public override void Show()
	{
		base.Show();
		productsPanel.SetActive(false);
		UpdateMoneyCount(false);
	}

	/// <summary>
	/// Opens the window with its products panel: the store's money packs, as the store lists them
	/// once it has reloaded them.
	/// </summary>
	public void ShowProducts()
	{
		Show();
		productsPanel.SetActive(true);
		FillProducts(string.Empty);
		InAppPurchasesManager.Instance.productsListReloadedEvent -= FillProducts;
		InAppPurchasesManager.Instance.productsListReloadedEvent += FillProducts;
		InAppPurchasesManager.ReloadProductList();
	}

	private void FillProducts(string error)
	{
		List<InAppPurchaseProduct> products = InAppPurchasesManager.GetSortedMoneyProductsList();
		Transform grid = moneyWindow.moneyGrid.transform;
		if (products.Count == 0)
		{
			// The template cell stays, hidden, for the next list.
			foreach (Transform cell in grid)
			{
				NGUITools.SetActive(cell.gameObject, false);
			}

			return;
		}

		List<GameObject> cells = UIManager.CloneChildrens(grid, products.Count);
		for (int i = 0; i < cells.Count; i++)
		{
			InAppPurchaseProduct product = products[i];
			NGUITools.SetActive(cells[i], true);
			UIButtonExt cell = cells[i].GetComponent<UIButtonExt>();
			cell.name = product.StoreProductId;
			cell.InitializeWidgetWithTitleSafely(product.storeTitle + " " + product.storePriceLabel, false);
			EventDelegate.Set(cell.onClick, () => InAppPurchasesManager.PurchaseProductById(product.StoreProductId));
		}

		moneyWindow.moneyGrid.Reposition();
	}

	public void HideProducts()
	{
		Close();
		onProductsClosedDelegates.SafeInvoke();
	}

	public void ShowAddMoneyButton()
	{
		NGUITools.SetActive(addMoneyButton.gameObject, true);
	}

	public void HideAddMoneyButton()
	{
		NGUITools.SetActive(addMoneyButton.gameObject, false);
	}

	public void UpdateMoneyCount(bool animated)
	{
		softMoneyLabel.text = StringTools.IntMoneyToString(UserData.Instance.GetMoneyCount(EMoneyType.Soft));
		hardMoneyLabel.text = StringTools.IntMoneyToString(UserData.Instance.GetMoneyCount(EMoneyType.Hard));
	}
}
