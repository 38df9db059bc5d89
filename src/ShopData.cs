/*
 * Generic base for shop static data. InitWithDataResponse rebuilds the item list from a
 * ShopItemsResponse, and subclasses filter it by reward type and make the request.
 */
using System.Collections.Generic;
using System.Linq;

public class ShopData<T> : StaticData<T, IXDETIX.Network.ShopItemsResponse> where T : UnityEngine.MonoBehaviour
{
    protected List<ShopItem> shopItems = new List<ShopItem>();

    public List<ShopItem> ShopItems
    {
        get { return this.shopItems; }
        set { this.shopItems = value; }
    }

    public ShopItem GetShopItem(int id)
    {
        return this.shopItems.FirstOrDefault(i => i.id == id);
    }

    public ShopItem GetSufficientShopItem(int rewardId)
    {
        return this.GetSufficientShopItem(this.shopItems, rewardId);
    }

    protected ShopItem GetSufficientShopItem(List<ShopItem> collectionForSearch, int rewardId)
    {
        if (collectionForSearch != null)
        {
            // Returns the first item whose reward's rewardEntityType equals the given id, or null
            // for a null collection or no match.
            return collectionForSearch.FirstOrDefault(i => i.Reward.rewardEntityType == rewardId);
        }
        return null;
    }

    protected override EParsingDataErrorCodes InitWithDataResponse(IXDETIX.Network.ShopItemsResponse sdr)
    {
        if (sdr != null && sdr.items != null)
        {
            // Inside this class, ShopItems is the base property, so the full unfiltered list is
            // cleared and refilled in place even in subclasses that declare their own ShopItems.
            this.ShopItems.Clear();
            for (var i = 0; i < sdr.items.Count; i++)
            {
                var price = (int)sdr.items[i].Price;
                // A null or empty title becomes an empty string.
                var title = !string.IsNullOrEmpty(sdr.items[i].title) ? sdr.items[i].title : string.Empty;
                var moneyType = sdr.items[i].MoneyType;

                var shopItem = new ShopItem(sdr.items[i].id, price, title, moneyType);
                shopItem.Reward = sdr.items[i].Reward;

                this.ShopItems.Add(shopItem);
            }
        }
        else
        {
            // A missing response or item list returns the error code and keeps the previous items.
            return this.ParsingDataErrorCode;
        }

        return base.InitWithDataResponse(sdr);
    }
}
