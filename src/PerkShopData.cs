/*
 * Shop data for items whose reward is a perk, requested with a POST under GetPerkShopData. It adds
 * views sorted by reward count and filtered by perk type.
 */
using System.Collections.Generic;
using System;
using System.Linq;

public class PerkShopData : ShopData<PerkShopData>
{
    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrPerkShopData; }
    }

    public List<ShopItem> ShopItems
    {
        get { return this.shopItems.Where(i => i.Reward != null && i.Reward.RewardType == EEntityType.Perk).ToList(); }
    }

    public List<ShopItem> ShopItemsSortedByCount
    {
        get 
        { 
            var shopItemsList = new List<ShopItem>(this.ShopItems);
            // Ascending by reward count: counts 10, 3 and 5 come out as 3, 5, 10. Items without a
            // reward are already excluded by ShopItems.
            shopItemsList.Sort((x, y) => ((int)x.Reward.RewardEntityCount).CompareTo((int)y.Reward.RewardEntityCount));
            return shopItemsList;
        }
    }

    public List<ShopItem> GetShopItems(EPerkType perkType)
    {
        // Matches rewardEntityType against the perk type's number and keeps the ascending count
        // order.
        return this.ShopItemsSortedByCount.Where(i => i.Reward != null && i.Reward.rewardEntityType == (int) perkType).ToList();
    }

    public override void GetStaticData(object target, Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.ShopItemsResponse>(target,
            IXDETIX.Network.ERestMethodType.GetPerkShopData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
