/*
 * REST operations, numbered implicitly from Undefined at 0 except for one explicit jump.
 */
namespace TELBEVEX.Network
{
    public enum ERestMethodType
    {
        Undefined,

        Auth,
        RefreshToken,
        GetAccount,
        ChangeNickname,
        ConnectFBAcount,
        GetSettings,
        SubmitConnectionTest,
        CommitAndroidInAppPurchase,
        CommitIOSInAppPurchase,

        Router,
        GetStaticData,
        GetRating,
        GetInventory,
        ClaimReward,
        FinishRating,

        /// <summary>
        /// Explicitly 17, so 16 is unused after FinishRating at 15 and each later member counts up
        /// from here, e.g. GetTutorialData is 18; members added above shift only the ones before
        /// this.
        /// </summary>
        GetAdsData = 17,
        GetTutorialData,
        GetPackOfferData,

        GetGameData,
        GetWeaponShopData,
        GetSkinShopData,
        GetPerkShopData,
        GetStartBoostShopData,

        GetRewardsData,
        GetSkinData,
        GetWeaponData,
        GetPerkData,
        GetInAppPurchase,
        PurchaseItem,

        GetRatingsData,
        ResetAccount,
        SetUserAge,

        GetAdsStates,
        GetAdsReward,

        FreeGift,
        FreeGiftReward,
        FreeGiftDoubleReward,
        
        TransferAccount,
        GetConversionInfo,
        
        ApplyConversion,
        GetMoneyShopData,

    }
}
