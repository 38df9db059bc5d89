/*
 * Shop data for items whose reward is a start boost, requested with a POST under
 * GetStartBoostShopData and parsed by ShopData.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class StartBoostShopData : ShopData<StartBoostShopData>
{
    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrStartBoostShopData; }
    }

    public List<ShopItem> ShopItems
    {
        // Returns null when the item list is null; otherwise a new filtered list on each read,
        // skipping items without a reward.
        get { return shopItems == null ? null : this.shopItems.Where(i => i.Reward != null && i.Reward.RewardType == EEntityType.Start).ToList(); }
    }

    public override void GetStaticData(object target, System.Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.ShopItemsResponse>(target,
            IXDETIX.Network.ERestMethodType.GetStartBoostShopData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
