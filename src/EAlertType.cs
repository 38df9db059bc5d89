/// <summary>
/// Enumerates alert content kinds, and the second enum lists the forms an alert can be presented
/// in.
/// </summary>
public enum EAlertMessageType
{
    /// <summary>
    /// Value zero, so a default-initialized field of this type holds Undefined.
    /// </summary>
    Undefined,
    ChangeControl,
    NoConnection,
    Maintenance,
    CommonError,
    MoreMoneyHard,
    SoftVideoAd,
    HardVideoAd,
    NaSoft,
    NaHard,
    RateUsHappy,
    RateUsSad,
    Warning,
    ExitGame,
    InAppPurchase,
    InputField,
    ShopPurchase,
    SpecialOffer,
    RoundIncreace,
    SelectAccount,
    Subscription,
    DailyQuest,
    NoBoxes,
    ALERT,
    SLOT_MACHINE_REWARD,
    AlertRateUsLike,
    AlertRateUsDislike,
    SelectSubscription,
    SelectPremiumOffer,
    SpecialOfferInfo,
    LootboxPurchase,
    PerkNotEnoughMoney,
    RoundIncrease
}


public enum EAlertType
{
    /// <summary>
    /// Explicit numbers keep each form's integer stable if members are reordered.
    /// </summary>
    DialogBox = 0,
    MessageBox = 1,
    ModalDialogBox = 2,
    SpecialForm = 3,
    Battle = 4
}
