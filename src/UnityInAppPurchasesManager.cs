using System;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The newer store manager, as its callers use it, over the same Google Play billing: whether the
/// store has answered the product list (the prices come from it), and word when the purchases held
/// have come back from the store. It listens from its first use.
/// </summary>
public class UnityInAppPurchasesManager
{
	private static UnityInAppPurchasesManager instance;

	public event Action onPurchasesRestored;

	public static UnityInAppPurchasesManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UnityInAppPurchasesManager();
			}

			return instance;
		}
	}

	public bool IsInitialized { get; private set; }

	private UnityInAppPurchasesManager()
	{
		GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;
		GoogleIABManager.queryInventoryFailedEvent += error => IsInitialized = false;
	}

	/// <summary>
	/// Google Play answers the purchases held with every product list.
	/// </summary>
	private void OnQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
	{
		IsInitialized = true;
		onPurchasesRestored.SafeInvoke();
	}
}
