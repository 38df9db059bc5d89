/*
 * Alert view that suggests a boost, showing one boost sprite beside a title and buttons. ShowAlert
 * hands the title, sprite name and button pairs to the alert factory with this view's prefab path.
 * ShowSugestVideoAlert builds a confirmation pair that has only an icon and one cancel button that
 * has only a title, then calls ShowAlert. SetupButtons rebuilds the active button list in a fixed
 * order: cancel first, then the other active group buttons, then confirmation last.
 */
using System.Collections.Generic;

using UnityEngine;

using SyvaNix.Common;

[ExecuteInEditMode]
public class UISuggestBoostAlertViewController : UIAlertViewControllerBase
{
    #region SerializeFields
    [SerializeField]
    protected UISprite boostSprite;
    #endregion

    #region Public Static Methods
    public static void ShowAlert(string title_, string boostSpriteName_, KeyValuePair<string, string> confirmationBtnTitleIconPair_, KeyValuePair<string, string>[] otherBtnTitleIconPairs_, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        UIAlertViewFactory.Instance.PrepareToShow();

        // The array lists the same values, in the same order, as Show's parameters.
        object[] parameters = new object[] { title_, boostSpriteName_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_};
        UIAlertViewFactory.Instance.ShowAlertGeneric<UISuggestBoostAlertViewController>(parameters, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, alertPrefabPath: "Prefabs/UI/AlertViews/UISuggestBoostAlertView");
    }

    public static void ShowSugestVideoAlert(string title_, string boostSpriteName_, string confirmationIcnsSpriteName__, string cancelBtnTitle_, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        // The confirmation button carries an icon and no title.
        KeyValuePair<string, string> confirmationBtnTitleIconPair = new KeyValuePair<string, string>(string.Empty, confirmationIcnsSpriteName__);

        List<KeyValuePair<string, string>> otherBtnsTitleIconPairs = new List<KeyValuePair<string, string>>();
        otherBtnsTitleIconPairs.Add(new KeyValuePair<string, string>(cancelBtnTitle_, string.Empty));

        ShowAlert(title_, boostSpriteName_, confirmationBtnTitleIconPair, otherBtnsTitleIconPairs.ToArray(), alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_);
    }
    #endregion

    #region Public Methods
	public void Show(string title_, string boostSpriteName_, KeyValuePair<string, string> confirmationBtnTitleIconPair_, KeyValuePair<string, string>[] otherBtnTitleIconPairs_)
    {
        //change behaviour if launched in editor
        if (Application.isEditor && !Application.isPlaying)
        {
            // Outside play mode, the sprite is not set and the base Show is skipped.
            LogWraper.LogWarning("Show can only be called in play mode");
            return;
        }

        boostSprite.spriteName = boostSpriteName_;

        base.Show(title_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, false);
    }
    #endregion

    #region Protected Methods
    protected override void SetupButtons()
    {
        // Cleared first so that repeated setups do not accumulate entries.
        activeButtons.Clear();

        if (cancelButton != null && NGUITools.GetActive(cancelButton.gameObject))
        {
            activeButtons.Add(cancelButton);
        }

        List<UIButton> buttons = new List<UIButton>();

        if (buttonsGroupTransform != null)
        {
            // Collects the group's active buttons other than confirmation, in the order
            // GetComponentsInChildren returns them.
            foreach (UIButton button in buttonsGroupTransform.gameObject.GetComponentsInChildren<UIButton>())
            {
                if (confirmationButton != button && NGUITools.GetActive(button.gameObject))
                {
                    buttons.Add(button);
                }
            }
        }

        foreach (UIButton button in buttons)
        {
            // Cancel is skipped here because it was added above. For example, active cancel, A and
            // confirm give [cancel, A, confirm].
            if (button != cancelButton && NGUITools.GetActive(button.gameObject))
            {
                activeButtons.Add(button);
            }
        }

        // Confirmation is always appended after every other button when it is present and active.
        if (confirmationButton != null && NGUITools.GetActive(confirmationButton.gameObject))
        {
            activeButtons.Add(confirmationButton);
        }
    }
    #endregion
}
