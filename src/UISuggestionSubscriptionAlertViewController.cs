/*
 * Fills in and shows a subscription offer alert. The static ShowAlert prepares the alert factory,
 * packs the shop item, the free-trial flag and a confirm-button title into an argument array whose
 * order matches Show's parameters, and asks the factory for the alert prefab. Show then sets every
 * label and link button, switches the wording between free-trial and paid copy, hides the restore
 * button, and passes the title and confirm-button pair to the base alert. The link handlers open
 * external pages in the browser, and the restore handler only dismisses the alert.
 */
using UnityEngine;


#pragma warning disable 0219, 0414

[ExecuteInEditMode]
public class UISuggestionSubscriptionAlertViewController : UIAlertViewControllerBase
{
    [SerializeField] protected UILabel descriptionUILabel;
    [SerializeField] protected UILabel purchaseDescription;
    [SerializeField] protected UILabel expXUILabel;
    [SerializeField] protected UILabel exp3UILabel;
    [SerializeField] protected UILabel expDescriptionUILabel;
    [SerializeField] protected UILabel moneySoftXUILabel;
    [SerializeField] protected UILabel moneySoft3UILabel;
    [SerializeField] protected UILabel moneySoftDescriptionUILabel;

    [SerializeField] protected UIButtonExt restoreUIButtonExt;
    [SerializeField] protected UIButtonExt termsOfUseUIButtonExt;
    [SerializeField] protected UIButtonExt privacyPolicyUIButtonExt;
    [SerializeField] protected UILabel privacyPolicyDescriptionUILabel;
    [SerializeField] protected UILabel andUILabel;

    public void Show(ShopItem shopItem, bool withFree3Days, System.Collections.Generic.KeyValuePair<string, string> confirmationBtnTitleIconPair)
    {
        var titleText = GameStrings.Offers_SubscriptionAV_Title;
        // With the trial, the free-days text is used with no parameters. Without it, the paid text
        // gets the store price substituted for placeholder "0".
        descriptionUILabel.InitializeLabelWithTextSafely(
            withFree3Days ? GameStrings.Offers_SubscriptionAV_DescriptionFreeDays : GameStrings.Offers_SubscriptionAV_DescriptionNoFree,
            true,
            withFree3Days ? null : new StringParam[] { new StringParam("0", shopItem.StoreData.storePriceLabel) });

        purchaseDescription.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_DescriptionFreeDays_2, true, (StringParam[])null);
        // The second purchase line is filled in either way, but it stays visible only when the
        // free trial is offered.
        NGUITools.SetActiveSelf(purchaseDescription.cachedGameObject, withFree3Days);

        // The multiplier rows use the literal strings x and 3 with false as the second argument,
        // unlike the GameStrings descriptions, which pass true.
        expXUILabel.InitializeLabelWithTextSafely("x", false, (StringParam[])null);
        exp3UILabel.InitializeLabelWithTextSafely("3", false, (StringParam[])null);
        expDescriptionUILabel.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_RewardExpDescription, true, (StringParam[])null);

        moneySoftXUILabel.InitializeLabelWithTextSafely("x", false, (StringParam[])null);
        moneySoft3UILabel.InitializeLabelWithTextSafely("3", false, (StringParam[])null);
        moneySoftDescriptionUILabel.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_RewardMoneySoftDescription, true, (StringParam[])null);

        termsOfUseUIButtonExt.InitializeWidgetWithTitleSafely("Terms of Use", false, null);
        andUILabel.InitializeLabelWithTextSafely("and", true, (StringParam[])null);
        privacyPolicyUIButtonExt.InitializeWidgetWithTitleSafely(GameStrings.Privacy_police_button, true, null);

        // The restore button is hidden on every Show, whatever the trial flag.
        NGUITools.SetActiveSelf(restoreUIButtonExt.gameObject, false);
        privacyPolicyDescriptionUILabel.InitializeLabelWithTextSafely("No commitments! Risk free! 3 days for free, then $1.99/week. If not canceled, auto-renewable.", false, (StringParam[])null);

        // The icon half of the confirm-button pair arrives from ShowAlert as an empty string.
        base.Show(titleText, confirmationBtnTitleIconPair, null, null);
    }

    public void OnTermsOfUseClicked()
    {
        Application.OpenURL("http://games-studio.example/terms/en/");
    }

    public void OnPrivacyNoticeClicked()
    {
        Application.OpenURL("http://games-studio.example/privacy/en/");
    }

    public void OnPurchasesRestoreClicked()
    {
        Dismiss();
    }

    private void OnPurchasesRestored()
    {
        // Removes itself from the restore event before hiding the in-app loading indicator, so one
        // subscription triggers it at most once.
        UnityInAppPurchasesManager.Instance.onPurchasesRestored -= OnPurchasesRestored;
        UILoadingIndicatorFactory.HideInAppIndicator();
    }

    public static void ShowAlert(ShopItem shopItem, bool withFree3Days, GameObject alertEventsTarget_, string alertCallbackMethod_)
    {
        UIAlertViewFactory.Instance.PrepareToShow();

        // The confirm title is the start-now text when the trial is offered and the restore text
        // otherwise.
        object[] args =
        {
            shopItem,
            withFree3Days,
            new System.Collections.Generic.KeyValuePair<string, string>(
                withFree3Days ? GameStrings.Offers_StartNow : GameStrings.Offers_Restore,
                string.Empty),
        };

        UIAlertViewFactory.Instance.ShowAlertGeneric<UISuggestionSubscriptionAlertViewController>(
            args,
            alertEventsTarget_,
            alertCallbackMethod_,
            null,
            "Prefabs/UI/AlertViews/UISuggestionSubscriptionAlertView",
            false,
            false,
            null);
    }

    /// <summary>
    /// Overridden empty, so the base class's content repositioning does not run and the prefab's
    /// layout stays as built.
    /// </summary>
    protected override void Reposition()
    {
    }

    /// <summary>
    /// Also empty, so the buttons keep their positions from the prefab.
    /// </summary>
    protected override void RepositionOfButtons()
    {
    }
}
