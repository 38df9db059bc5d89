/*
 * Describes one store product for Unity serialization, keeping its rewards at runtime as
 * RewardItem objects but saving them as reward ids. OnBeforeSerialize flattens the rewards to ids,
 * and OnAfterDeserialize looks each id up again in RewardsData. The Android purchase manager fills
 * the store fields from the store's product query.
 */
using System;
using System.Collections.Generic;
using SyvaNix.Common;
using System.Linq;
using UnityEngine;

[Serializable]
public class InAppPurchaseProduct : ISerializationCallbackReceiver, IProductItem
{
    public static int APSEND_VALUE = -1;

    [SerializeField]
    protected string iosStoreProductId;
    [SerializeField]
    protected string androidStoreProductId;
    public string spriteName = string.Empty;
    public bool consumable;
    [SerializeField]
    private List<int> rewardProfitIds = new List<int>();

    public string storeTitle;
    public string storeDescriptionLocalizeKey;
    public float storePrice;
    public string storePriceLabel;
    public string storeCurrencyString;
    public string storeCurrencyCode;



    public InAppPurchaseProduct()
    {
        RewardsProfit = new List<RewardItem>();
    }


    public string StoreProductId
    {
        // Returns the Android id on every platform; the iOS id is serialized but never read here.
        get { 
            
                return androidStoreProductId;            
        }
    }
    
    public bool PurchaseCanDisableAD
    {
        get
        {
            // True when any reward has the DISABLE_ADV type, and false for an empty list.
            return RewardsProfit.Any(reward => reward.RewardType == EEntityType.DISABLE_ADV);
        }
    }
    public List<RewardItem> RewardsProfit { get; set; }

    public string StoreDescription
    {
        get { return GameStrings.GetLocalizedString(storeDescriptionLocalizeKey); }
    }


    public void OnBeforeSerialize()
    {
        rewardProfitIds.Clear();
        for (int i = 0; i < RewardsProfit.Count; i++)
        {
            rewardProfitIds.Add(RewardsProfit[i].id);
        }
    }

    public void OnAfterDeserialize()
    {
        RewardsProfit.Clear();
        // Before RewardsData is initialized, the saved ids are kept but RewardsProfit stays empty.
        if (RewardsData.IsInitialized)
        {
            //Deserialize profit list
            for (int i = 0; i < rewardProfitIds.Count; i++)
            {
                int id = rewardProfitIds[i];
                RewardItem reward = RewardsData.Instance.GetReward(id);
                RewardsProfit.Add(reward);
            }
        }
    }


    public List<RewardItem> GetRewardsProfit()
    {
        return RewardsProfit;
    }
}
