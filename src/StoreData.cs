using System;

/// <summary>
/// How the store shows a real-money item's price.
/// </summary>
[Serializable]
public class StoreData
{
	public string storePriceLabel = string.Empty;
}
