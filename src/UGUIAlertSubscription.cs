/*
 * Subscription popup that adds fixed localized texts to the base alert: the free-days description,
 * reward descriptions, and the terms and privacy labels. It also hides the restore button on every
 * setup. Its click handlers play the button sound, then open the terms or privacy URL from
 * GameConstants, or hide the alert. SetupFreePeriod shows or hides only the free-days description,
 * separately from the text set by SetupAlert.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertSubscription : UGUIAlertBase
{
	[Header("Subscription data")]
	[SerializeField]
	protected Text purchaseDescription;
	[SerializeField]
	protected Text expDescriptionLabel;
	[SerializeField]
	protected Text moneySoftDescriptionLabel;

	[SerializeField]
	protected GameObject restoreUIButton;
	[SerializeField]
	protected Text restoreUIButtonText;
	[SerializeField]
	protected Text termsOfUseButtonLabel;
	[SerializeField]
	protected Text privacyPolicyButtonLabel;

	[SerializeField]
	protected Text privacyPolicyDescriptionLabel;
	[SerializeField]
	protected Text andUILabel;



	public override void SetupAlert(Camera targetCamera, string title, string message, string confirmLabel, Action confirmCallback, bool confirmButtonTitleIsLocalizeKey = true)
	{
		base.SetupAlert(targetCamera, title, message, confirmLabel, confirmCallback);

		purchaseDescription.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_DescriptionFreeDays_2);
		expDescriptionLabel.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_RewardExpDescription);
		moneySoftDescriptionLabel.InitializeLabelWithTextSafely(GameStrings.Offers_SubscriptionAV_RewardMoneySoftDescription);
		termsOfUseButtonLabel.InitializeLabelWithTextSafely(GameConstants.TERMS_OF_USE_BTN, false);
		andUILabel.InitializeLabelWithTextSafely("and");
		privacyPolicyButtonLabel.InitializeLabelWithTextSafely(GameStrings.Privacy_police_button);
		// Hidden on every setup, whatever state an earlier setup left it in.
		restoreUIButton.SetActive(false);
		privacyPolicyDescriptionLabel.InitializeLabelWithTextSafely(GameConstants.SUBSCRIPTION_PRIVACY_POLICE_DESCRIPTION, false);
	}

	/// <summary>
	/// Changes only the visibility of the free-days description, not its text.
	/// </summary>
	public void SetupFreePeriod(bool isActive)
	{
		purchaseDescription.gameObject.SetActive(isActive);
	}

	public void OnTermsOfUseClicked()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0.0f);
		Application.OpenURL(GameConstants.TERMS_OF_USE_URL);
	}

	public void OnPrivacyNoticeClicked()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0.0f);
		Application.OpenURL(GameConstants.PRIVACY_POLICE_URL);
	}

	/// <summary>
	/// Restoring here does nothing beyond the click sound and closing the alert.
	/// </summary>
	public void OnPurchasesRestoreClicked()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0.0f);
		HideAlert();
	}

	/// <summary>
	/// Unsubscribes itself from onPurchasesRestored so one subscription runs it once, then hides
	/// the in-app loading indicator.
	/// </summary>
	private void OnPurchasesRestored()
	{
		UnityInAppPurchasesManager.Instance.onPurchasesRestored -= OnPurchasesRestored;
		UILoadingIndicatorFactory.HideInAppIndicator();
	}
}
