/*
 * Opens a message alert through the alert factory and fills it. ShowTextButtonsAlert prepares the
 * factory and hands it the message alert prefab with an argument array laid out like Show's
 * parameters. Show puts the message in its label and passes the title and buttons on to the base
 * Show. Buttons are title-icon pairs, and TitleOnly gives each one an empty icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Alert with a title, a message and buttons.
/// </summary>
public class UIMessageAlertViewController : UIAlertViewControllerBase
{
	[SerializeField] protected UILabel messageLabel;

	public void Show(string title, string message, KeyValuePair<string, string> confirmationBtnTitleIconPair, KeyValuePair<string, string>[] otherBtnTitleIconPairs, StringParam[] messageParams)
	{
		messageLabel.InitializeLabelWithTextSafely(message, true, messageParams);
		Show(title, confirmationBtnTitleIconPair, otherBtnTitleIconPairs);
	}

	/// <summary>
	/// Buttons with titles and no icons.
	/// </summary>
	public static void ShowTextButtonsAlert(string title, string message, string confirmationBtnTitle, string[] otherBtnTitles, GameObject alertEventsTarget = null, string alertCallbackMethod = null, string alertUpdateMethod = null, bool withCloseButton = false, string alertName = null)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		// Title, message, confirmation pair, other pairs and message parameters, in Show's order;
		// the final null leaves the message without parameters.
		object[] parameters = new object[] { title, message, TitleOnly(confirmationBtnTitle), TitlesOnly(otherBtnTitles), null };
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIMessageAlertViewController>(parameters, alertEventsTarget, alertCallbackMethod, alertUpdateMethod, "Prefabs/UI/AlertViews/UIMessageAlertView", withCloseButton, false, alertName);
	}

	protected static KeyValuePair<string, string> TitleOnly(string title)
	{
		return new KeyValuePair<string, string>(title, string.Empty);
	}

	protected static KeyValuePair<string, string>[] TitlesOnly(string[] titles)
	{
		// A null list stays null rather than becoming an empty array.
		return titles == null ? null : Array.ConvertAll(titles, TitleOnly);
	}
}
