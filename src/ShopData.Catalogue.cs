using System;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The shop catalogue of the newer screens: every item as the server sends it, found by name.
/// </summary>
public class ShopData : ShopData<ShopData>
{
	public ShopItem GetShopItemByName(string name)
	{
		return shopItems.FirstOrDefault(i => i.name == name);
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(ShopItemsResponse sdr)
	{
		if (sdr == null || sdr.items == null)
		{
			return ParsingDataErrorCode;
		}

		shopItems = sdr.items;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<ShopItemsResponse>(target, ERestMethodType.GetShopData, (response, error) => callback.SafeInvoke(response, error));
	}
}
