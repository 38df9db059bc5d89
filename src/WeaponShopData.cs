/*
 * Shop data for items whose reward is a weapon, requested with a POST under GetWeaponShopData and
 * parsed by ShopData.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class WeaponShopData : ShopData<WeaponShopData>
{
    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrWeaponShopData; }
    }

    public List<ShopItem> ShopItems
    {
        // Hides the base list and returns a new filtered list on each read. Items without a reward
        // are skipped.
        get { return this.shopItems.Where(i => i.Reward != null && i.Reward.RewardType == EEntityType.Weapon).ToList(); }
    }

    public override void GetStaticData(object target, Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.ShopItemsResponse>(target,
            IXDETIX.Network.ERestMethodType.GetWeaponShopData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
