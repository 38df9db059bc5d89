/*
 * Shared behaviour for UGUI alert popups. The SetupAlert overloads bind the canvas to a camera,
 * fill the title, message and confirm labels, toggle the images and store the confirm and discard
 * callbacks. ShowAlert and HideAlert drive the Animator through its Show and Hide triggers and
 * call the UGUIAlertAnimatedElements components on the same object. A button handler starts the
 * hide and picks the stored callback for currentAction. HideAlertCoroutine waits hideAlertTime,
 * invokes that callback, waits destroyAlertTime and passes the alert to UGUIAlertsFactory to
 * disable. Subclasses add their own fields on top of these steps and can use a countdown coroutine
 * for timer labels.
 */
using System;
using System.Collections;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertBase : CachedMonoBehaviour
{
	[Header("Main Settings")]
	[SerializeField]
	protected Text titleTextLabel;
	[SerializeField]
	protected Text messageTextLabel;
	[SerializeField]
	protected Text confirmButtonLabel;
	[SerializeField]
	protected Image confirmButtonImage;
	[SerializeField]
	protected Image alertImage;
	[SerializeField]
	protected Animator mainAnimator;
	[SerializeField]
	protected Canvas canvas;
	[SerializeField]
	protected Button closeButton;
	[SerializeField]
	protected float hideAlertTime = 0.45f;
	[SerializeField]
	protected float destroyAlertTime = 0.05f;
	/// <summary>
	/// Set by a button handler and read by HideAlertCoroutine only after hideAlertTime has passed,
	/// so the handler may assign it after starting the hide.
	/// </summary>
	protected Action currentAction;
	/// <summary>
	/// Filled lazily from this GameObject's components on the first ShowAlert or HideAlert that
	/// finds it null or empty.
	/// </summary>
	protected UGUIAlertAnimatedElements[] animatedElements;
	/// <summary>
	/// Set by ShowAlert and cleared by HideAlert. A second HideAlert call returns early, so only
	/// one hide coroutine runs per show.
	/// </summary>
	protected bool isActive;

	public Button CloseButton => closeButton;

	protected Action ConfirmAction { get; set; }

	protected Action DiscardAction { get; set; }

	/// <summary>
	/// Copies both callbacks from alertData. The message is passed with its key flag and
	/// parameters. With a null confirmSprite, the button image is hidden and its layout switches to
	/// text only.
	/// </summary>
	public virtual void SetupAlert(Camera targetCamera, UGUIAlertData alertData, string confirmLabel = null, Sprite confirmSprite = null)
	{
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0f;
		this.ConfirmAction = alertData.ConfirmAction;
		this.DiscardAction = alertData.DiscardAction;
		this.titleTextLabel.InitializeLabelWithTextSafely(alertData.Title);
		this.messageTextLabel.InitializeLabelWithTextSafely(alertData.Message, alertData.MessageIsKey, alertData.MessageParams);
		if (this.messageTextLabel && CopyAlphaToInnerColorText.IsTargetNeedToBeColored(this.messageTextLabel.text))
		{
			this.messageTextLabel.gameObject.AddComponent<CopyAlphaToInnerColorText>();
		}
		this.confirmButtonLabel.InitializeLabelWithTextSafely(confirmLabel);
		if (this.alertImage)
		{
			// The image object stays visible only when a sprite is supplied. With a null sprite it
			// is hidden.
			this.alertImage.gameObject.SetActive(alertData.Sprite != null);
			this.alertImage.sprite = alertData.Sprite;
		}
		if (this.confirmButtonImage)
		{
			this.SetupButtonObjects(confirmSprite, this.confirmButtonImage);
		}
	}

	/// <summary>
	/// Clears both callbacks. Any caller that needs one, such as the overload below or the
	/// subclasses, must assign it after this call.
	/// </summary>
	public virtual void SetupAlert(Camera targetCamera, Sprite sprite, string title, string message, string confirmLabel, bool confirmButtonTitleIsLocalizeKey = true)
	{
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0f;
		this.ConfirmAction = null;
		this.DiscardAction = null;
		this.titleTextLabel.InitializeLabelWithTextSafely(title);
		this.messageTextLabel.InitializeLabelWithTextSafely(message);
		if (this.messageTextLabel && CopyAlphaToInnerColorText.IsTargetNeedToBeColored(this.messageTextLabel.text))
		{
			this.messageTextLabel.gameObject.AddComponent<CopyAlphaToInnerColorText>();
		}
		this.confirmButtonLabel.InitializeLabelWithTextSafely(confirmLabel, confirmButtonTitleIsLocalizeKey, null);
		if (this.confirmButtonImage)
		{
			// Always passes a null sprite, so this overload always hides the confirm button image
			// and switches the button to a text-only layout.
			this.SetupButtonObjects((Sprite)null, this.confirmButtonImage);
		}
		if (this.alertImage)
		{
			this.alertImage.gameObject.SetActive(sprite != null);
			this.alertImage.sprite = sprite;
		}
	}

	/// <summary>
	/// The order matters here. The delegated call resets ConfirmAction to null, and only then is
	/// the callback stored.
	/// </summary>
	public virtual void SetupAlert(Camera targetCamera, string title, string message, string confirmLabel, Action confirmCallback, bool confirmButtonTitleIsLocalizeKey = true)
	{
		this.SetupAlert(targetCamera, null, title, message, confirmLabel, confirmButtonTitleIsLocalizeKey);
		this.ConfirmAction = confirmCallback;
	}

	public virtual void ShowAlert()
	{
		this.isActive = true;
		if (this.animatedElements == null || this.animatedElements.Length == 0)
		{
			this.animatedElements = base.GetComponents<UGUIAlertAnimatedElements>();
		}
		UGUIAlertAnimatedElements[] elements = this.animatedElements;
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].ShowElements();
		}
		base.gameObject.SetActive(true);
		this.mainAnimator.SetTrigger("Show");
	}

	public virtual void HideAlert()
	{
		if (!this.isActive)
		{
			return;
		}
		this.isActive = false;
		if (this.animatedElements == null || this.animatedElements.Length == 0)
		{
			this.animatedElements = base.GetComponents<UGUIAlertAnimatedElements>();
		}
		UGUIAlertAnimatedElements[] elements = this.animatedElements;
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].HideElements();
		}
		this.mainAnimator.SetTrigger("Hide");
		// The coroutine runs the chosen callback and then disables the alert, each after its own
		// delay.
		base.StartCoroutine(this.HideAlertCoroutine());
	}

	/// <summary>
	/// This overload checks for a null image itself. The Sprite overload below relies on its
	/// callers to check.
	/// </summary>
	protected void SetupButtonObjects(UGUIAlertButtonData buttonData, Image buttonImage)
	{
		if (!buttonImage)
		{
			return;
		}
		if (buttonData.Sprite != null)
		{
			buttonImage.gameObject.SetActive(true);
			buttonImage.sprite = buttonData.Sprite;
		}
		else
		{
			buttonImage.gameObject.SetActive(false);
			// Expects the image's parent to hold the button's HorizontalLayoutGroup. If the group
			// is missing, nothing is changed.
			this.SetupButtonLayoutToTextOnly(buttonImage.transform.parent.gameObject);
		}
	}

	protected void SetupButtonObjects(Sprite sprite, Image buttonImage)
	{
		if (sprite != null)
		{
			buttonImage.gameObject.SetActive(true);
			buttonImage.sprite = sprite;
		}
		else
		{
			buttonImage.gameObject.SetActive(false);
			this.SetupButtonLayoutToTextOnly(buttonImage.transform.parent.gameObject);
		}
	}

	protected void SetupButtonLayoutToTextOnly(GameObject targetParent)
	{
		HorizontalLayoutGroup layoutGroup = targetParent.GetComponent<HorizontalLayoutGroup>();
		if (layoutGroup)
		{
			// Lets the layout group set the children's widths once the image child is hidden.
			layoutGroup.childControlWidth = true;
		}
	}

	public virtual void OnConfirmButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0f, -1f);
		this.HideAlert();
		// This assignment runs after HideAlert but before the coroutine's first wait ends, so it
		// is the action that gets invoked. If a hide was already running, the button still
		// replaces the pending action.
		this.currentAction = this.ConfirmAction;
	}

	public virtual void OnDiscardButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0f, -1f);
		this.HideAlert();
		this.currentAction = this.DiscardAction;
	}

	protected virtual IEnumerator HideAlertCoroutine()
	{
		yield return new WaitForSeconds(this.hideAlertTime);
		DelegateExtensions.SafeInvoke(this.currentAction);
		yield return new WaitForSeconds(this.destroyAlertTime);
		// Runs only after both delays, so the callback runs while the alert is still enabled.
		UGUIAlertsFactory.Instance.DisableAlert(this);
	}

	/// <summary>
	/// Above one minute the label shows days, hours and minutes, so it only needs updating on
	/// minute steps. The first wait drops the leftover seconds to reach a whole minute. Example:
	/// 150 s waits 30 s, subtracts 30 to reach 120 and waits 60 s. It then subtracts 60, leaving
	/// exactly 60, and counts down every frame.
	/// </summary>
	protected IEnumerator UpdateTimerCoroutine(float secondsLeft, Text labelText, Action callback = null)
	{
		this.UpdateTimerText(secondsLeft, labelText);
		if (secondsLeft > 60f)
		{
			yield return new WaitForSeconds((secondsLeft % 60f > 0f) ? (secondsLeft % 60f) : 60f);
		}
		while (secondsLeft > 0f)
		{
			if (secondsLeft > 60f)
			{
				// It removes the leftover seconds, or a full minute when there are none, matching the
				// previous wait, so the value steps down whole minutes and lands exactly on 60.
				secondsLeft -= ((secondsLeft % 60f > 0f) ? (secondsLeft % 60f) : 60f);
			}
			else
			{
				secondsLeft -= Time.deltaTime;
			}
			// The last frame's deltaTime can push the value below zero. Clamping keeps it at 0, so
			// the label shows zero and the loop ends.
			secondsLeft = Mathf.Clamp(secondsLeft, 0f, float.MaxValue);
			this.UpdateTimerText(secondsLeft, labelText);
			if (secondsLeft > 60f)
			{
				yield return new WaitForSeconds((secondsLeft % 60f > 0f) ? (secondsLeft % 60f) : 60f);
			}
			else
			{
				// Within the last minute the clock-format label is refreshed every frame.
				yield return null;
			}
		}
		// Called only once the countdown reaches zero.
		DelegateExtensions.SafeInvoke(callback);
	}

	/// <summary>
	/// Values above 60 s get the day/hour/minute text built from localized unit names. Values of 60
	/// s and below get the clock format.
	/// </summary>
	private void UpdateTimerText(float secondsLeft, Text labelText)
	{
		if (secondsLeft > 60f)
		{
			labelText.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hTextFormat(secondsLeft, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes()), false, null);
		}
		else
		{
			labelText.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(secondsLeft), false, null);
		}
	}
}
