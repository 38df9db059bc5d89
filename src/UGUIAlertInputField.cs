/*
 * A text-entry alert. The confirm button is enabled only while the entry, with UTF-16 surrogate
 * characters (regex category Cs) removed and trimmed, is not empty. Confirming or discarding both
 * go through HideAlert. The overridden coroutine then passes the field text to the confirm
 * callback, or runs DiscardAction when isDiscarded is set. While the tutorial is unfinished, the
 * close button is hidden.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertInputField : UGUIAlertBase
{
	[SerializeField]
	private InputField inputField;
	[SerializeField]
	private Button confirmButton;

	private bool isDiscarded;

	protected Action<string> ConfirmInputField { get; set; }

	public void SetupInputField(Camera targetCamera, Action<string> confirmCallback, Action discardCallback, string title, string message, string fieldText)
	{
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0f;
		this.ConfirmInputField = confirmCallback;
		this.DiscardAction = discardCallback;
		this.titleTextLabel.InitializeLabelWithTextSafely(title);
		this.messageTextLabel.InitializeLabelWithTextSafely(message);
		this.confirmButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Ok);
		this.inputField.text = fieldText;
		// The placeholder receives the raw fieldText, before surrogates are removed and the text
		// is trimmed.
		this.inputField.placeholder.GetComponent<Text>().text = fieldText;
		this.inputField.text = Regex.Replace(this.inputField.text, "\\p{Cs}", string.Empty).Trim();
		this.confirmButton.interactable = !string.IsNullOrEmpty(this.inputField.text);
		if (!GameObjectSingletone<TutorialData>.Instance.IsTutorialFinished())
		{
			this.CloseButton.gameObject.SetActive(false);
			this.CloseButton.interactable = false;
		}
	}

	/// <summary>
	/// Plays no click sound and sets no currentAction. The field text is delivered by
	/// HideAlertCoroutine.
	/// </summary>
	public void OnConfirmInputField()
	{
		this.HideAlert();
	}

	public override void OnDiscardButton()
	{
		// Discard is ignored until the nickname-input tutorial step is finished.
		if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.NickNameInput) == ETutorialState.Finished)
		{
			this.isDiscarded = true;
			base.OnDiscardButton();
		}
	}

	/// <summary>
	/// Passes the field text to the confirm callback, or invokes DiscardAction when the alert
	/// was discarded. Discard goes through this path as well.
	/// </summary>
	protected override IEnumerator HideAlertCoroutine()
	{
		yield return new WaitForSeconds(this.hideAlertTime);
		if (this.isDiscarded)
		{
			DelegateExtensions.SafeInvoke(this.DiscardAction);
		}
		else
		{
			DelegateExtensions.SafeInvoke<string>(this.ConfirmInputField, this.inputField.text);
		}
		yield return new WaitForSeconds(this.destroyAlertTime);
		UGUIAlertsFactory.Instance.DisableAlert(this);
	}

	/// <summary>
	/// Cleans the field the same way as at setup on each change, so a field holding only spaces
	/// leaves the confirm button disabled.
	/// </summary>
	public void OnNicknameInputChanged()
	{
		this.inputField.text = Regex.Replace(this.inputField.text, "\\p{Cs}", string.Empty).Trim();
		this.confirmButton.interactable = !string.IsNullOrEmpty(this.inputField.text);
	}
}
