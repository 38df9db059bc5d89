using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Modal window with the money counters and the in-app products. The products panel starts hidden
/// and is closed whenever the screen changes; a tap on a product buys it through the store.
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
				instance = FindObjectOfType<MoneyModalWindowUIManager>();
				if (instance == null)
				{
					instance = new GameObject(typeof(MoneyModalWindowUIManager).Name).AddComponent<MoneyModalWindowUIManager>();
				}
			}

			return instance;
		}
	}

	public bool IsProductScreenActive
	{
		get
		{
			return productsPanel.activeSelf;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		productsPanel.SetActive(false);
		moneyWindow.moneyPanel.transform.SetParent(productsPanel.transform, false);
		EventDelegate.Set(addMoneyButton.onClick, Show);
		EventDelegate.Set(closeButton.onClick, HideProducts);

		// A product cell is a button; the grid keeps one as the template for the others.
		GameObject cell = new GameObject("ProductCell");
		cell.transform.SetParent(moneyWindow.moneyGrid.transform, false);
		cell.AddComponent<UIButtonExt>();
	}

	/// <summary>
	/// Opens the products panel with the store's money packs.
	/// </summary>
	public override void Show()
	{
		base.Show();
		productsPanel.SetActive(true);
		UpdateMoneyCount(false);

		List<InAppPurchaseProduct> products = InAppPurchasesManager.GetSortedMoneyProductsList();
		List<GameObject> cells = UIManager.CloneChildrens(moneyWindow.moneyGrid.transform, products.Count);
		for (int i = 0; i < cells.Count; i++)
		{
			InAppPurchaseProduct product = products[i];
			UIButtonExt cell = cells[i].GetComponent<UIButtonExt>();
			cell.name = product.StoreProductId;
			cell.InitializeWidgetWithTitleSafely(product.storeTitle + " " + product.storePriceLabel, false);
			EventDelegate.Set(cell.onClick, () => InAppPurchasesManager.PurchaseProductById(product.StoreProductId));
		}

		moneyWindow.moneyGrid.Reposition();
	}

	public void HideProducts()
	{
		productsPanel.SetActive(false);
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
