/*
 * On Awake, it gives the alert's buttons, found anywhere under this object by their object names
 * (inactive ones too), to the alert's handlers. Close and discard buttons get the discard handler;
 * start, buy and open buttons get confirm. Buttons with other names get a handler only when the
 * alert is one of the subtypes that has one. It needs a UGUIAlertBase on the same object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The listeners that an alert prefab's buttons are given in the editor: on the prefab's root, it
/// hands each button, found by its object's name, to the alert's method for it.
/// </summary>
public class UGUIAlertButtonListeners : MonoBehaviour
{
	private void Awake()
	{
		UGUIAlertBase alert = GetComponent<UGUIAlertBase>();
		AddListener("closeButton", alert.OnDiscardButton);
		AddListener("discardButton", alert.OnDiscardButton);
		AddListener("startButton", alert.OnConfirmButton);
		AddListener("buyButton", alert.OnConfirmButton);
		AddListener("openButton", alert.OnConfirmButton);
		// On an input alert, the confirm button sends the field's text instead of the plain
		// confirm.
		UGUIAlertInputField inputAlert = alert as UGUIAlertInputField;
		if (inputAlert)
		{
			AddListener("confirmButton", inputAlert.OnConfirmInputField);
			// The new text is dropped; the alert reads the field itself.
			GetComponentInChildren<InputField>(true).onValueChanged.AddListener(text => inputAlert.OnNicknameInputChanged());
		}
		else
		{
			AddListener("confirmButton", alert.OnConfirmButton);
		}
		if (alert is UGUIAlertRateUs rateUs)
		{
			AddListener("backButtonObject", rateUs.OnBackButton);
		}
		if (alert is UGUIAlertSelectAccount selectAccount)
		{
			AddListener("secondButton", selectAccount.OnSecondAccountButton);
		}
		if (alert is UGUIAlertShopPurchase shopPurchase)
		{
			AddListener("speedUpButton", shopPurchase.OnSpeedUpAlertButton);
		}
		if (alert is UGUIAlertSubscription subscription)
		{
			AddListener("termsOfUseButton", subscription.OnTermsOfUseClicked);
			AddListener("privacyPolicyButton", subscription.OnPrivacyNoticeClicked);
			AddListener("restoreUIButton", subscription.OnPurchasesRestoreClicked);
		}
	}

	private void AddListener(string buttonName, UnityAction call)
	{
		// Every button with the name gets the call, so two buttons with the same name both get it.
		// A name that no button has adds nothing.
		foreach (Button button in GetComponentsInChildren<Button>(true))
		{
			if (button.name == buttonName)
			{
				button.onClick.AddListener(call);
			}
		}
	}
}
