using System;

/// <summary>
/// A pack offer: the shop item it sells, its kind and its discount in percent. While it is active
/// it ends when its timer in PackOfferData runs out.
/// </summary>
[Serializable]
public class PackOfferItem
{
	public int id = -1;
	public string shopItemName = string.Empty;
	public EOffersType type;
	public int saleWithPack;

	public EOffersType Type
	{
		get { return type; }
	}

	public DateTime GetEndShowOfferTime()
	{
		return PackOfferData.Instance.Now() + PackOfferData.Instance.GetOfferTimerTimeSpan(id);
	}
}
