/*
 * Shop data for items whose reward is a skin, requested with a POST under GetSkinShopData and
 * parsed by ShopData.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class SkinShopData : ShopData<SkinShopData>
{
    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrSkinShopData; }
    }

    public List<ShopItem> ShopItems
    {
        // Hides the base list and returns a new filtered list on each read. Items without a reward
        // are skipped.
        get { return this.shopItems.Where(i => i.Reward != null && i.Reward.RewardType == EEntityType.Skin).ToList(); }
    }

    public override void GetStaticData(object target, System.Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.ShopItemsResponse>(target,
            IXDETIX.Network.ERestMethodType.GetSkinShopData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
