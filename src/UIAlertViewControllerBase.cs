using System;
using System.Collections.Generic;
using Extensions;
using UnityEngine;

/// <summary>
/// Base of the NGUI alerts: a title, the confirmation button, other buttons made like it and an
/// optional close button. A button pressed calls the target back with its index (confirmation
/// first, then the others, then close), and the alert fades out and destroys itself.
/// </summary>
public class UIAlertViewControllerBase : MonoBehaviour
{
	protected const float LeftMargin = 40f;
	protected const float RightMargin = 40f;
	protected const float ButtonsSpacing = 20f;
	protected const float AnimationDuration = 0.25f;

	[SerializeField] protected UILabel titleLabel;
	[SerializeField] protected Transform contentGroupTransform;
	[SerializeField] protected UISprite backgroundSprite;
	[SerializeField] protected Transform buttonsGroupTransform;
	[SerializeField] protected UIAlertViewButton confirmationButton;
	[SerializeField] protected UIAlertViewButton cancelButton;

	public Action<UIAlertViewControllerBase> onAlertViewWillAppear;

	/// <summary>
	/// The buttons in the order of their callback indices.
	/// </summary>
	protected List<UIButton> activeButtons = new List<UIButton>();
	protected bool isAppearAnimationPlaying;
	protected bool isDisappearAnimationPlaying;

	private GameObject alertEventsTarget;
	private string alertCallbackMethod;
	private string alertUpdateMethod;
	private string alertName;
	private bool withCloseButton;

	public void Setup(GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_, bool withCloseButton_, string alertName_)
	{
		alertEventsTarget = alertEventsTarget_;
		alertCallbackMethod = alertCallbackMethod_;
		alertUpdateMethod = alertUpdateMethod_;
		withCloseButton = withCloseButton_;
		alertName = alertName_;
	}

	public void Show(string title, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs = null, bool isTitleLocalizeKey = true)
	{
		Show(title, confirmationBtnTitleIconPair, otherBtnTitleIconPairs, isTitleLocalizeKey, null);
	}

	public void Show(string title, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs, StringParam[] titleParams)
	{
		Show(title, confirmationBtnTitleIconPair, otherBtnTitleIconPairs, true, titleParams);
	}

	private void Show(string title, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs, bool isTitleLocalizeKey, StringParam[] titleParams)
	{
		titleLabel.InitializeLabelWithTextSafely(title, isTitleLocalizeKey, titleParams);
		confirmationButton.Setup(confirmationBtnTitleIconPair);
		for (int i = 0; otherBtnTitleIconPairs != null && i < otherBtnTitleIconPairs.Length; i++)
		{
			UIAlertViewButton button = Instantiate(confirmationButton, buttonsGroupTransform, false);
			button.name = "Button" + (i + 1);
			button.Setup(otherBtnTitleIconPairs[i]);
		}

		NGUITools.SetActive(cancelButton.gameObject, withCloseButton);
		SetupButtons();
		foreach (UIButton button in activeButtons)
		{
			GameObject sender = button.gameObject;
			EventDelegate.Set(button.onClick, delegate() { OnButton(sender); });
		}

		Reposition();
		Present();
	}

	/// <summary>
	/// Confirmation first, then the other buttons, then the close button when it is shown.
	/// </summary>
	protected virtual void SetupButtons()
	{
		activeButtons.Clear();
		activeButtons.Add(confirmationButton);
		activeButtons.AddRange(buttonsGroupTransform.GetComponentsInChildren<UIButton>());
		if (NGUITools.GetActive(cancelButton.gameObject))
		{
			activeButtons.Add(cancelButton);
		}
	}

	/// <summary>
	/// The dialog is made at least as wide as its buttons and margins.
	/// </summary>
	protected virtual void Reposition()
	{
		RepositionOfButtons();
		float buttonsWidth = 0f;
		foreach (UIButton button in activeButtons)
		{
			buttonsWidth += button.GetSize().x + ButtonsSpacing;
		}

		backgroundSprite.width = Mathf.Max(backgroundSprite.width, Mathf.CeilToInt(buttonsWidth + LeftMargin + RightMargin));
	}

	/// <summary>
	/// Puts the buttons but the close button in a row, centred.
	/// </summary>
	protected virtual void RepositionOfButtons()
	{
		List<UIButton> row = activeButtons.FindAll(button => button != cancelButton);
		float step = row.Count > 0 ? row[0].GetSize().x + ButtonsSpacing : 0f;
		for (int i = 0; i < row.Count; i++)
		{
			Vector3 position = row[i].transform.localPosition;
			position.x = (i - (row.Count - 1) * 0.5f) * step;
			row[i].transform.localPosition = position;
		}
	}

	/// <summary>
	/// Fades the alert in; OnAppear follows when it is done.
	/// </summary>
	protected virtual void Present()
	{
		if (onAlertViewWillAppear != null)
		{
			onAlertViewWillAppear(this);
		}

		isDisappearAnimationPlaying = false;
		isAppearAnimationPlaying = true;
		UIMultiAlphaTween tween = UITweener.Begin<UIMultiAlphaTween>(gameObject, AnimationDuration);
		tween.from = 0f;
		tween.to = 1f;
		tween.Sample(0f, false);
		tween.SetOnFinished(new EventDelegate(OnAppear) { oneShot = true });
	}

	protected void OnAppear()
	{
		isAppearAnimationPlaying = false;
	}

	/// <summary>
	/// Calls the target back with the button's index, then dismisses the alert.
	/// </summary>
	public virtual void OnButton(GameObject sender)
	{
		int index = activeButtons.IndexOf(sender.GetComponent<UIButton>());
		if (alertEventsTarget != null && !string.IsNullOrEmpty(alertCallbackMethod))
		{
			alertEventsTarget.SendMessage(alertCallbackMethod, index);
		}

		if (!string.IsNullOrEmpty(alertName))
		{
			StatisticsManager.Instance.TrackEvent(alertName, new Dictionary<string, object> { { "button", index } }, StatisticFlags.ALL);
		}

		Dismiss();
	}

	/// <summary>
	/// The close: the target hears the close button's index (-1 for an alert shown without it) and the alert is
	/// dismissed. False for an alert already leaving.
	/// </summary>
	public bool Close()
	{
		if (isDisappearAnimationPlaying)
		{
			return false;
		}

		OnButton(cancelButton.gameObject);
		return true;
	}

	/// <summary>
	/// Turns the buttons off and fades the alert out, then destroys it.
	/// </summary>
	protected void Dismiss()
	{
		if (isDisappearAnimationPlaying)
		{
			return;
		}

		isAppearAnimationPlaying = false;
		isDisappearAnimationPlaying = true;
		foreach (UIButton button in activeButtons)
		{
			button.isEnabled = false;
		}

		UIMultiAlphaTween tween = UIMultiAlphaTween.Begin(gameObject, AnimationDuration, 0f);
		tween.SetOnFinished(new EventDelegate(delegate() { Destroy(gameObject); }) { oneShot = true });
	}

	/// <summary>
	/// Hands the alert to the target's update method each frame.
	/// </summary>
	protected virtual void Update()
	{
		if (alertEventsTarget != null && !string.IsNullOrEmpty(alertUpdateMethod))
		{
			alertEventsTarget.SendMessage(alertUpdateMethod, this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
