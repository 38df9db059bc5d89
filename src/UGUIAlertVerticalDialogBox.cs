/*
 * Extends the base alert with a second, discard button whose label, icon, base and pressed
 * sprites, and label outline colour can each be set. The two SetupAlert overrides run the base
 * setup, default the confirm label to OK when none is given, and set the discard label to Cancel.
 * UGUIAlertButtonData carries one button's look. SetupAlertButtonDialogTimer turns the confirm
 * label into a per-second countdown that closes the alert when it ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sprite names and ColorCode are optional; sprites are swapped only when both names are set.
/// </summary>
public struct UGUIAlertButtonData {
	public string Label;
	public Sprite Sprite;
	public string ButtonSpriteName;
	public string PressedSpriteName;
	public string ColorCode;

	public UGUIAlertButtonData(string label, Sprite sprite, string buttonSpriteName = null, string pressedSpriteName = null, string colorCode = null) {
		Label = label;
		Sprite = sprite;
		ButtonSpriteName = buttonSpriteName;
		PressedSpriteName = pressedSpriteName;
		ColorCode = colorCode;
	}
}

public class UGUIAlertVerticalDialogBox : UGUIAlertBase {
	[Header("Dialog box settings")]
	[SerializeField]
	protected GameObject confirmButton;
	[SerializeField]
	protected GameObject discardButton;
	[SerializeField]
	protected Image confirmBaseImage;
	[SerializeField]
	protected Image confirmPressedImage;
	[SerializeField]
	protected Outline confirmLabelOutline;

	[Space(10f)]
	[SerializeField]
	protected Text discardButtonLabel;
	[SerializeField]
	protected Image discardButtonImage;
	[SerializeField]
	protected Image discardBaseImage;
	[SerializeField]
	protected Image discardPressedImage;
	[SerializeField]
	protected Outline discardLabelOutline;
	

	public override void SetupAlert(Camera targetCamera, Sprite sprite, string title, string message, string confirmLabel, bool confirmButtonTitleIsLocalizeKey = true) {
		base.SetupAlert(targetCamera, sprite, title, message, confirmLabel, true);
		
		if (string.IsNullOrEmpty(confirmLabel)) {
			confirmButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Ok);
		}
		
		discardButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Cancel);
	}

	public override void SetupAlert(Camera targetCamera, UGUIAlertData alertData, string confirmLabel = null, Sprite confirmSprite = null) {
		base.SetupAlert(targetCamera, alertData, confirmLabel, confirmSprite);

		if (string.IsNullOrEmpty(confirmLabel)) {
			confirmButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Ok);
		}
		discardButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Cancel);
	}

	/// <summary>
	/// Labels and icons are always applied. Base and pressed sprites change only when both names
	/// are non-empty, and the outline colour changes only when ColorCode parses as an HTML colour
	/// such as "#FF0000"; otherwise the current colour stays.
	/// </summary>
	public void SetupAlertDialogButtons(UGUIAlertButtonData confirmButton, UGUIAlertButtonData discardButton) {
		confirmButtonLabel.InitializeLabelWithTextSafely(confirmButton.Label);
		discardButtonLabel.InitializeLabelWithTextSafely(discardButton.Label);
		SetupButtonObjects(confirmButton, confirmButtonImage);
		SetupButtonObjects(discardButton, discardButtonImage);

		if (!string.IsNullOrEmpty(confirmButton.PressedSpriteName) && !string.IsNullOrEmpty(confirmButton.ButtonSpriteName)) {
			confirmBaseImage.sprite = SpritesData.Instance.GetSpriteByName(confirmButton.ButtonSpriteName);
			confirmPressedImage.sprite = SpritesData.Instance.GetSpriteByName(confirmButton.PressedSpriteName);
			var newConfirmColor = confirmLabelOutline.effectColor;
			if (ColorUtility.TryParseHtmlString(confirmButton.ColorCode, out newConfirmColor)) {
				confirmLabelOutline.effectColor = newConfirmColor;
			}
		}
		
		if (!string.IsNullOrEmpty(discardButton.PressedSpriteName) && !string.IsNullOrEmpty(discardButton.ButtonSpriteName)) {
			discardBaseImage.sprite = SpritesData.Instance.GetSpriteByName(discardButton.ButtonSpriteName);
			discardPressedImage.sprite = SpritesData.Instance.GetSpriteByName(discardButton.PressedSpriteName);
			var newDiscardColor = discardLabelOutline.effectColor;
			if (ColorUtility.TryParseHtmlString(discardButton.ColorCode, out newDiscardColor)) {
				discardLabelOutline.effectColor = newDiscardColor;
			}
		}
	}

	/// <summary>
	/// Each call starts a separate countdown on the confirm label.
	/// </summary>
	public void SetupAlertButtonDialogTimer(int timer, string title) {
		StartCoroutine(UpdateSecondsTimer(timer, confirmButtonLabel, title));
	}
	
	/// <summary>
	/// Before each one-second wait, shows title with parameter "0" set to the seconds left: timer 3
	/// shows 3, 2 and 1, then hides the alert and sets currentAction to DiscardAction.
	/// </summary>
	private IEnumerator UpdateSecondsTimer(int timer, Text updateText, string title) {
		while (timer > 0) {
			updateText.InitializeLabelWithTextSafely(title, true, new StringParam("0", timer.ToString()));
			timer--;
			yield return new WaitForSeconds(1.0f);
		}
		HideAlert();
		currentAction = DiscardAction;
	}
}
