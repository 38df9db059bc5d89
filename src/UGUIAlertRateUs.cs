/*
 * A rate-us alert with confirm, discard and optional back buttons. Each button plays a click
 * sound, hides the alert and picks its own callback. The callbacks and camera are always stored,
 * but texts and the sprite are filled only for the like and dislike types.
 */
using System;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertRateUs : UGUIAlertBase
{
	[Header("Rate Us Settings")]
	[SerializeField]
	private GameObject backButtonObject;
	[SerializeField]
	private Text discardTextLabel;
	[SerializeField]
	private Text backTextLabel;

	private Action BackAction { get; set; }

	public void SetupRateUsAlert(EAlertMessageType type, Camera targetCamera, Action confirmCallback, Action discardCallback, Action backCallback, Sprite sprite)
	{
		this.ConfirmAction = confirmCallback;
		this.DiscardAction = discardCallback;
		this.BackAction = backCallback;
		// The back button is shown only when a back callback is given.
		this.backButtonObject.SetActive(!object.ReferenceEquals(backCallback, null));
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0f;
		// For any other type the labels and image keep their previous contents.
		if (type != EAlertMessageType.AlertRateUsLike && type != EAlertMessageType.AlertRateUsDislike)
		{
			return;
		}
		bool isLike = type == EAlertMessageType.AlertRateUsLike;
		string titleKey = (!isLike) ? GameStrings.RateUs_Sad_Title : GameStrings.RateUs_Happy_Title;
		string messageKey = (!isLike) ? GameStrings.RateUs_Sad_Message : GameStrings.RateUs_Happy_Message;
		string labelKey = GameStrings.Common_Yes;
		string discardButtonKey = GameStrings.Common_No;
		string backButtonKey = GameStrings.Common_Back;
		this.alertImage.sprite = sprite;
		this.titleTextLabel.InitializeLabelWithTextSafely(titleKey);
		this.messageTextLabel.InitializeLabelWithTextSafely(messageKey);
		this.confirmButtonLabel.InitializeLabelWithTextSafely(labelKey);
		this.discardTextLabel.InitializeLabelWithTextSafely(discardButtonKey);
		this.backTextLabel.InitializeLabelWithTextSafely(backButtonKey);
	}

	/// <summary>
	/// Works like the base confirm and discard handlers, but queues BackAction.
	/// </summary>
	public virtual void OnBackButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0f, -1f);
		this.HideAlert();
		this.currentAction = this.BackAction;
	}
}
