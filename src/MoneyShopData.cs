/*
 * Shop data for items whose reward is money. It is requested with a POST under GetMoneyShopData
 * and parsed by ShopData.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class MoneyShopData : ShopData<MoneyShopData>
{
    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrMoneyShopData; }
    }

    public List<ShopItem> ShopItems
    {
        // Hides the base list and returns a new filtered list on each read. Items without a reward
        // are skipped.
        get { return this.shopItems.Where(i => i.Reward != null && i.Reward.RewardType == EEntityType.Money).ToList(); }
    }

    public override void GetStaticData(object target, Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.ShopItemsResponse>(target,
            IXDETIX.Network.ERestMethodType.GetMoneyShopData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
