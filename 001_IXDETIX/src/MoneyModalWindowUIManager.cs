using UnityEngine;

/// <summary>
/// Modal window with the money counters and the in-app products. The products panel starts hidden
/// and is closed whenever the screen changes.
/// </summary>
public class MoneyModalWindowUIManager : MonoBehaviour
{
	private static MoneyModalWindowUIManager instance;

	// panel with the in-app products
	[SerializeField]
	private GameObject productsPanel;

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

	private void Awake()
	{
		productsPanel.SetActive(false);
	}

	public void HideProducts()
	{
		productsPanel.SetActive(false);
	}
}
