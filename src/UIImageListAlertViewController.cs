/*
 * Alert view showing a message and a row of item sprites together with the base title and buttons.
 * Show sizes the grid to the number of sprite names: it destroys extra children or clones the item
 * template, which is the parent of itemSprite. It then repositions the grid and assigns each
 * sprite name while keeping each slot's size. The static ShowAlert wraps plain button titles into
 * title/icon pairs with empty icons. It hands them to the alert factory with a fixed prefab path.
 * RepositionOfButtons is overridden to do nothing.
 */
using System.Collections.Generic;

using UnityEngine;

using Extensions;

[ExecuteInEditMode]
public class UIImageListAlertViewController : UIAlertViewControllerBase 
{
    public UILabel message;
    public UISprite itemSprite;

    public void Show(string alertTitleString_, string alertMessageString_, string[] itemsSpriteNames, KeyValuePair<string, string> confirmationBtnTitleIconPair_, KeyValuePair<string, string>[] otherBtnTitleIconPairs_)
    {
        message.InitializeLabelWithTextSafely(alertMessageString_);

        // With null sprite names, the grid is left untouched and only the message and buttons
        // change.
        if (itemsSpriteNames != null)
        {
            GameObject cloneTemplate = itemSprite.transform.parent.gameObject;
            Transform ContainerGrid = cloneTemplate.transform.parent;

            if (ContainerGrid.childCount > itemsSpriteNames.Length)
            {
                // Destroy only takes effect at the end of the frame, so childCount below still
                // includes these children.
                for (int i = itemsSpriteNames.Length; i < ContainerGrid.childCount; i++)
                {
                    Destroy(ContainerGrid.GetChild(i).gameObject);
                }
            }

            // For example, 2 children and 5 names give 3 clones. With 5 children and 3 names the
            // result is -2 and nothing is cloned, because the destroyed children are still
            // counted.
            int diffItemCount = itemsSpriteNames.Length - ContainerGrid.childCount;
            for (int i = 0; i < diffItemCount; i++)
            {
                GameObject newObj = Instantiate(cloneTemplate);
                // Passing false keeps the clone's local position, rotation and scale under the
                // grid.
                newObj.transform.SetParent(ContainerGrid, false);
            }

            //reposition
            ContainerGrid.GetComponent<UIGridExt >().Reposition();

            // Min limits filling to as many slots as there are names, even while destroyed
            // children are still counted.
            int itemsCount = Mathf.Min(ContainerGrid.childCount, itemsSpriteNames.Length);
            for (int i = 0; i < itemsCount; i++)
            {
                // Each slot's sprite is its first child. Its current local size is passed to
                // ScaleToFit so the new sprite fits the same box.
                UISprite uisprite = ContainerGrid.GetChild(i).GetChild(0).GetComponent<UISprite>();
                Vector2 itemSpriteSize = uisprite.localSize;
                uisprite.spriteName = itemsSpriteNames [i];
                uisprite.ScaleToFit(itemSpriteSize, false);
            }
        }

        base.Show(alertTitleString_, confirmationBtnTitleIconPair_, otherBtnTitleIconPairs_, false);
    }

    //static ==============
    public static void ShowAlert(string title_, string message_, string[] itemsSpriteNames_, string confirmationBtnTitle_, string[] otherBtnsTitles_, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        // Titles get empty icon names. A null otherBtnsTitles_ gives no extra buttons.
        KeyValuePair<string, string> confirmationBtnTitleIconPair = new KeyValuePair<string, string>(confirmationBtnTitle_, string.Empty);
        List<KeyValuePair<string, string>> otherBtnsTitleIconPairs = new List<KeyValuePair<string, string>>();

        if (otherBtnsTitles_ != null)
        {
            foreach(string otherBtnsTitle in otherBtnsTitles_)
            {
                otherBtnsTitleIconPairs.Add(new KeyValuePair<string, string>(otherBtnsTitle, string.Empty)); 
            }
        }
            
        UIAlertViewFactory.Instance.PrepareToShow();

        // The array lists the same values, in the same order, as Show's parameters.
        object[] parameters = new object[] { title_, message_, itemsSpriteNames_, confirmationBtnTitleIconPair, otherBtnsTitleIconPairs.ToArray() };
        UIAlertViewFactory.Instance.ShowAlertGeneric<UIImageListAlertViewController>(parameters, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, alertPrefabPath: "Prefabs/UI/AlertViews/UISuggestItemsAlertView");
    }

    protected override void RepositionOfButtons()
    {
        //ничего не делаем
    }
}
