using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Message alert with a picture above the text, loaded from Resources.
/// </summary>
public class UIImageAlertViewController : UIMessageAlertViewController
{
	[SerializeField] protected UITexture imageTexture;

	public void Show(string texturePath, string title, string message, bool isLocalizeKey, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs, StringParam[] messageParams)
	{
		imageTexture.mainTexture = Resources.Load<Texture>(texturePath);
		messageLabel.InitializeLabelWithTextSafely(message, isLocalizeKey, messageParams);
		Show(title, confirmationBtnTitleIconPair, otherBtnTitleIconPairs, isLocalizeKey);
	}

	/// <summary>
	/// The title and message are localization keys unless isLocalizeKey is false (texts already localized). The
	/// alert has its close button.
	/// </summary>
	public static void ShowAlert(string texturePath, string title, string message, bool isLocalizeKey, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs, StringParam[] messageParams, GameObject alertEventsTarget = null, string alertCallbackMethod = null, string alertUpdateMethod = null, string alertName = null)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		object[] parameters = new object[] { texturePath, title, message, isLocalizeKey, confirmationBtnTitleIconPair, otherBtnTitleIconPairs, messageParams };
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIImageAlertViewController>(parameters, alertEventsTarget, alertCallbackMethod, alertUpdateMethod, "Prefabs/UI/AlertViews/UIImageAlertView", true, false, alertName);
	}

	/// <summary>
	/// Buttons with titles and no icons.
	/// </summary>
	public static void ShowTextButtonsAlert(string texturePath, string title, string message, bool isLocalizeKey, string confirmationBtnTitle, string[] otherBtnTitles, StringParam[] messageParams, GameObject alertEventsTarget = null, string alertCallbackMethod = null, string alertUpdateMethod = null, string alertName = null)
	{
		ShowAlert(texturePath, title, message, isLocalizeKey, TitleOnly(confirmationBtnTitle), TitlesOnly(otherBtnTitles), messageParams, alertEventsTarget, alertCallbackMethod, alertUpdateMethod, alertName);
	}
}
