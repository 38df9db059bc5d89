/*
 * Presents a message alert with one selectable row per answer. When the first active button is
 * pressed, it reports the chosen answer's one-based position to a method the caller names. Show
 * builds the rows from a template, OnToggleClick keeps a single selection and unlocks the confirm
 * button, and OnButton sends the answer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class UIQuestionnaireAlertViewController: UIMessageAlertViewController 
{
	/// <summary>
	/// Template row. Its parent holds every row, and a row's sibling index is its answer index.
	/// </summary>
	public UIQuestionnaireToggleItem questionnaireItem;
	private UIQuestionnaireToggleItem lastSelectedItem;
	GameObject eventsTarget;
	string alertGotAnswerMethod;
	/// <summary>
	/// Zero-based index of the chosen row. It is -1 until a row is clicked, so an answer sent
	/// before any click arrives as 0.
	/// </summary>
	int currentSelectedIndex = -1;

	public static void ShowAlert(string title_, string message_, string[] fields_, KeyValuePair<string, string> confirmationBtnTitleIconPair_,GameObject alertEventsTarget_, string alertCallbackMethod_, string alertGotAnswerMethod_ = null)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		object[] parameters = new object[] {title_, message_, fields_, confirmationBtnTitleIconPair_, alertEventsTarget_, alertGotAnswerMethod_};
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIQuestionnaireAlertViewController>(parameters, alertEventsTarget_, alertCallbackMethod_, null, "Prefabs/UI/AlertViews/UIQuestionnaireAlertView", false, false, "agequestionary");
	}

    public void Show(string title_, string message_, string[] fields_, KeyValuePair<string, string> confirmationBtnTitleIconPair_, GameObject alertEventsTarget_, string alertGotAnswerMethod_ = null)
	{
        // The class also runs in edit mode, so outside play mode Show only logs a warning and
        // returns.
        if (Application.isEditor && !Application.isPlaying)
        {
            SyvaNix.Common.LogWraper.LogWarning("Show can only be called in play mode");
            return;
        }
		eventsTarget = alertEventsTarget_;
		alertGotAnswerMethod = alertGotAnswerMethod_;
		if (fields_ != null && questionnaireItem != null)
        {
			GameObject itemObject = questionnaireItem.gameObject;
			Transform parentTransform = itemObject.transform.parent;
			if (parentTransform.childCount > fields_.Length) {
				for (int i = fields_.Length; i < parentTransform.childCount; i++) {
					// Unity's Destroy takes effect at the end of the frame, so childCount below
					// still counts these rows. With 3 fields and 5 rows, rows 3 and 4 are removed
					// and missingRowCount is -2, so nothing is cloned. With 5 fields and 2 rows, 3
					// clones are added.
					Destroy(parentTransform.GetChild(i).gameObject);
				}
			}
			int missingRowCount = fields_.Length - parentTransform.childCount;
			for (int i = 0; i < missingRowCount; i++) {
				GameObject cloneObject = Instantiate(itemObject);
				cloneObject.transform.SetParent(parentTransform, false);
			}
			parentTransform.GetComponent<UIGridExt>().Reposition();
			for (int i = 0; i < fields_.Length; i++) {
				UIQuestionnaireToggleItem item = parentTransform.GetChild(i).GetComponent<UIQuestionnaireToggleItem>();
				NGUITools.SetActive(item.gameObject,true);
				// item is declared inside the loop, so each callback captures its own row.
				item.Initialize(fields_[i],delegate() {
					OnToggleClick(item);
				});
			}
        }
		Show(title_, message_, confirmationBtnTitleIconPair_, new KeyValuePair<string, string>[0],null);
		// The confirm button stays disabled and half transparent until a row is chosen.
		confirmationButton.isEnabled = false;
		confirmationButton.gameObject.GetComponent<UIWidget>().alpha = 0.5f;
		lastSelectedItem = null;
	}

	private void OnToggleClick(UIQuestionnaireToggleItem item)
	{
		currentSelectedIndex = item.transform.GetSiblingIndex();
		if (!confirmationButton.isEnabled)
		{
			confirmationButton.isEnabled = true;
			confirmationButton.gameObject.GetComponent<UIWidget>().alpha = 1f;
		}
		// Clicking the row that is already selected leaves the selection unchanged; only the index
		// is refreshed.
		if (!item.Equals(lastSelectedItem))
		{
			if (lastSelectedItem != null)
				lastSelectedItem.SetSelected(false);
			if (item != null) 
			{
				item.SetSelected(true);
				lastSelectedItem = item;
			}

		}
	}

	public override void OnButton(GameObject sender)
	{
		base.OnButton(sender);
		// The answer is sent only for the first entry in activeButtons, and only when a target and
		// method name were given. Choosing the third row sends 3.
		if (activeButtons.IndexOf(sender.GetComponent<UIButton>()) == 0 && !string.IsNullOrEmpty(alertGotAnswerMethod) && eventsTarget != null)
		{
			eventsTarget.SendMessage(alertGotAnswerMethod,currentSelectedIndex+1);
		}
	}

	#region implemented methods

	protected override void RepositionOfButtons ()
	{

	}

	#endregion
}
