/*
 * Lays out every skin as a cell in a horizontal scroll, treats the cell whose range holds the
 * scroll bar's value as the selection, and shows a play or purchase button for it. On enable it
 * hides its widgets and asks for the store product list; the reload handler builds the grid
 * whether or not an error came back, so the grid only appears after that reply. Each frame, while
 * the scroll moves, UpdateSelection picks the cell under the scroll value, and once the scroll
 * rests the value is eased to that cell's centre. Purchases try in-game currency first and then a
 * store product; both end in ProcessSkinPurchaseCompleted, which refreshes the cell, buttons and
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Extensions;

/// <summary>
/// The scroll logic in DoUpdate runs only when Application.isPlaying, so in the editor nothing
/// moves the scroll bar.
/// </summary>
[ExecuteInEditMode]
public class SkinsShopUIManager : ScreenUIManager
{
    #region Public Properties

    public UILabel skinTitleLabel;
    public UIScrollView skinsScroll;
    public UIGridExt skinsGrid;
    public GameObject skins3dGroup; 
    public UILabel unlockedSkinsLabel;
  
    public UIButtonExt playButton;
    public UIButtonExt purchaseButton;

    #endregion

    #region Editor Public Properties

    [SerializeField]
    protected Transform noAdsGroupTransform;
    [SerializeField]
    protected UILabel noAdsTitleUILabel;
    #endregion

    #region Private Properties

    /// <summary>
    /// Kept in scroll order: the cell at index i owns the i-th slice of the scroll range.
    /// SetupSkinsGrid clears and rebuilds it.
    /// </summary>
    private List<UISkinShopProductCell> cells = new List<UISkinShopProductCell>();
    /// <summary>
    /// Null when the scroll value lies in no cell's range, and before the grid is built.
    /// </summary>
    private UISkinShopProductCell selectedCell;

    /// <summary>
    /// SmoothDamp velocity carried between frames while the scroll eases to a cell centre.
    /// </summary>
    private float currentScrollBouncingVelocity;

    #endregion

    #region Overrided Methods

    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();
        AdvertiseManager.Instance.onUserConfirmiSmartNewsReview += OnUserConfirmiSmartNewsReview;
    }

    protected override void RemoveAllEventListners()
    {
        base.RemoveAllEventListners();
        AdvertiseManager.Instance.onUserConfirmiSmartNewsReview -= OnUserConfirmiSmartNewsReview;

        // Also removed here because the screen can go away before the product list reply arrives.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
    }

    // The money and experience windows shown on enable belong to the shop: they go when it is left.
    protected override void DoOnDisable()
    {
        MoneyModalWindowUIManager.Instance.Close();
        ExperienceModalWindowUIManager.Instance.Hide();
        base.DoOnDisable();
    }

    protected override void DoOnEnable()
    {
        MoneyModalWindowUIManager.Instance.Show();

        MoneyModalWindowUIManager.Instance.ShowAddMoneyButton();
        ExperienceModalWindowUIManager.Instance.ShowExperienceData();

        TutorialUIManager.Instance.Hide();

        base.DoOnEnable();

        // These widgets stay hidden until SetupSkinsGrid runs from the product list reply.
        NGUITools.SetActive(playButton.gameObject, false);
        NGUITools.SetActive(purchaseButton.gameObject, false);
        NGUITools.SetActive(unlockedSkinsLabel.gameObject, false);
        NGUITools.SetActive(skinsGrid.gameObject, false);
        NGUITools.SetActive(skins3dGroup, false);
      
		NGUITools.SetActive(unlockedSkinsLabel.gameObject, false);
		NGUITools.SetActive(skinTitleLabel.gameObject, false);

        noAdsTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));

        HideNoAdsUI();

        // Removing before adding keeps the handler from being attached twice if the screen is
        // enabled again before an earlier reply arrives.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;
        InAppPurchasesManager.Instance.productsListReloadedEvent += OnInAppPurchasesProductsListReloaded;
        InAppPurchasesManager.ReloadProductList();
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();

        if (Application.isPlaying)
        {
            // While dragging or still coasting (horizontal momentum above 0.0025), the selection
            // follows the scroll. Buttons and title refresh only when the selected cell changes.
            if (skinsScroll.isDragging || Mathf.Abs(skinsScroll.currentMomentum.x) > 0.0025f)
            {
                if (UpdateSelection())
                {
                    UpdateButtons();
                    UpdateSkinTitle();
                }
            }
            else if (skinsScroll.horizontalScrollBar.value > 0f && skinsScroll.horizontalScrollBar.value < 1f)
            {
                // At rest strictly between 0 and 1, the value eases to the selected cell's centre.
                // With no selection, IndexOf gives -1, the target equals the current value, and
                // nothing moves.
                var targetValue = CalculateDragAmountForCellAtIndex(cells.IndexOf(selectedCell));
                // The smooth time scales with frame time: at 60 fps it is 20/60, about 0.33 s.
                skinsScroll.horizontalScrollBar.value = Mathf.SmoothDamp(skinsScroll.horizontalScrollBar.value, targetValue, ref currentScrollBouncingVelocity, Time.deltaTime * 20f);
            }
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns the midpoint of a cell's range; for example, min 0.5 and max 0.8125 give 0.65625. An
    /// index outside the list, such as -1 from a failed search, returns the current value
    /// unchanged.
    /// </summary>
    private float CalculateDragAmountForCellAtIndex(int cellIndex)
    {
        if (cells != null && cellIndex < cells.Count && cellIndex >= 0)
        {
            var cell = cells[cellIndex];
            return cell.selectionRangeMin + (cell.selectionRangeMax - cell.selectionRangeMin) / 2f;
        }

        return skinsScroll.horizontalScrollBar.value;
    }

    private bool UpdateSelection()
    {
        UISkinShopProductCell newlySelectedCell = null;
        var changed = false;

        if (cells.Count > 0)
        {
            foreach (var cell in cells)
            {
                // Ranges are half-open, so a value on a shared boundary belongs to the later cell,
                // and only the first match is taken.
                if (skinsScroll.horizontalScrollBar.value >= cell.selectionRangeMin && skinsScroll.horizontalScrollBar.value < cell.selectionRangeMax)
                {
                    newlySelectedCell = cell;
                    break;
                }
            }

            // The old cell is deselected even when no new cell is found. The snap sound and the
            // no-ads hide only happen for a new non-null cell.
            if (selectedCell != null && selectedCell != newlySelectedCell)
            {
                selectedCell.IsSelected = false;
            }

            if (newlySelectedCell != null && newlySelectedCell != selectedCell)
            {
                newlySelectedCell.IsSelected = true;
                AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_snap);
                HideNoAdsUI();
            }
        }

        // Also true when the selection changes to null.
        changed = selectedCell != newlySelectedCell;
        selectedCell = newlySelectedCell;

        return changed;
    }

    private void OnInAppPurchasesProductsListReloaded(string error)
    {
        // One-shot handler: each reload request is answered once.
        InAppPurchasesManager.Instance.productsListReloadedEvent -= OnInAppPurchasesProductsListReloaded;

        if (!string.IsNullOrEmpty(error))
        {
            var errorMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_GetProductsListErrorAV_Message);

            if (error == InAppPurchasesManager.INIT_ERROR)
            {
                errorMessage = GameStrings.GetLocalizedString(GameStrings.InAppPurchase_InitError_Message);
            }

            ScreensManager.Instance.ActiveScreenManager.ShowInAppPurchasesNotAvailableAlertView(errorMessage);
        }

        // The grid is built even after an error, using whatever skin data is at hand.
        SetupSkinsGrid();
    }

    private void SetupSkinsGrid()
    {
        NGUITools.SetActive(skinsGrid.gameObject, true);
        NGUITools.SetActive(skins3dGroup, true);
        selectedCell = null;
        cells.Clear();
        // Removals and insertions below act on the list that SkinItems returns.
        var skinsList = SkinData.Instance.SkinItems;

        if (skinsList != null)
        {
            var skinsToRemove = new List<SkinItem>();

            for (var i = 0; i < skinsList.Count; i++)
            {
                var skin = skinsList[i];
                if (skin != null && skin.HideIfWasNotObtained && !SkinData.Instance.IsSkinUnlocked(skin.SkinType))
                {
                    skinsToRemove.Add(skin);
                }
            }
            skinsToRemove.ForEach(si => skinsList.Remove(si));
        }

        // Inserts 15 NONE placeholder items at every fourth slot while the list lasts; after that
        // they are appended. With 10 skins, the first inserts at 4, the second at 8, and the third
        // clamps to 12 and appends.
        for (var i = 1; i <= 15; i++)
        {
            var index = Mathf.Clamp(i * 4, 0, skinsList.Count);
            skinsList.Insert(index, new SkinItem(ESkinType.NONE));
        }

        skinsGrid.hideInactive = false;
        var skinsCellObjects = UIManager.CloneChildrens(skinsGrid.transform, skinsList.Count);

        skinsGrid.hideInactive = true;
        skinsGrid.Reposition();
        NGUITools.AddWidgetCollider(skinsGrid.gameObject, true);

        // One 3D object per cell; the two lists are paired by index.
        var skinsCellText3dObjects = UIManager.CloneChildrens(skins3dGroup.transform, skinsCellObjects.Count);

        for (var i = 0; i < skinsCellObjects.Count; i++)
        {
            var skinType = skinsList[i].SkinType;

            var cellObject = skinsCellObjects[i];
            var cellObject3d = skinsCellText3dObjects[i];

            var shopCell = cellObject.GetComponent<UISkinShopProductCell>();
            shopCell.cell3dTransform = cellObject3d.transform;

            var cellObject3dUIAnchor = cellObject3d.GetComponent<UIAnchor>();
            // Anchors the 3D object to its 2D cell so it follows the cell as the grid scrolls.
            cellObject3dUIAnchor.container = cellObject;

            shopCell.cell3dModelPrefabInstance = cellObject3d.GetComponentInChildren<PrefabInstance>();
            shopCell.cell3dModelPrefabInstance.PrefabPath = ResourcesStrings.GetUnit3dIconPrefabPath(EPlayerRoleType.PLAYER, skinType);

            var touchDragRotation = shopCell.cell3dModelPrefabInstance.GetComponentInChildren<TouchDragRotation>(true);

            if (touchDragRotation != null)
            {
                touchDragRotation.IsEnabled = false;
            }

            // The n ranges evenly split a span that reaches half a cell past each end. For n = 4,
            // w = 0.25 and the span runs from -0.125 to 1.125: cell 0 covers -0.125 to 0.1875, and
            // cell 3 covers 0.8125 to 1.125.
            var cellWidth = 1f / skinsCellObjects.Count;
            shopCell.selectionRangeMin = Mathf.Lerp(-cellWidth / 2f, 1f + cellWidth / 2f, (float)i / (float)skinsCellObjects.Count);
            shopCell.selectionRangeMax = Mathf.Lerp(-cellWidth / 2f, 1f + cellWidth / 2f, (float)(i + 1) / (float)skinsCellObjects.Count);

            shopCell.skin = skinType;
            shopCell.IsSelected = false;
            shopCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(skinType);

            cells.Add(shopCell);
        }

        skinsScroll.ResetPosition();
        // Starts on the current skin's cell. If that skin is not in the list, FindIndex returns -1
        // and the value left by ResetPosition stays.
        skinsScroll.horizontalScrollBar.value = CalculateDragAmountForCellAtIndex(cells.FindIndex(c => c.skin == SkinData.Instance.CurrentSkin));
        UpdateSelection();

        UpdateButtons();
        UpdateUnlockedSkinsLabel();
        UpdateSkinTitle();
    }

    private void UpdateUnlockedSkinsLabel()
    {
        // Compares the unlocked-skin count with the number of cells GetSortedCells reports.
        var unlockedSkinsText = string.Format("{0}/{1}", SkinData.Instance.CurrentUnlockedSkins.Count, skinsGrid.GetSortedCells().Count);
        unlockedSkinsLabel.InitializeLabelWithTextSafely(unlockedSkinsText);
    }

    /// <summary>
    /// Does nothing without a selection. For a locked skin, the price comes from the in-game
    /// currency shop item first, then from a store product; if neither exists, the purchase button
    /// is hidden.
    /// </summary>
    private void UpdateButtons()
    {
        if (selectedCell != null)
        {
            if (selectedCell.IsUnlocked)
            {
                if (NGUITools.GetActive(purchaseButton.gameObject))
                {
                    NGUITools.SetActive(purchaseButton.gameObject, false);
                }
                if (!NGUITools.GetActive(playButton.gameObject))
                {
                    NGUITools.SetActive(playButton.gameObject, true);
                }
            }
            else
            {
                if (NGUITools.GetActive(playButton.gameObject))
                {
                    NGUITools.SetActive(playButton.gameObject, false);
                }
                NGUITools.SetActive(purchaseButton.gameObject, true);
                var skinShopItem = ShopData<SkinShopData>.Instance.GetSufficientShopItem((int)selectedCell.skin);
                if (skinShopItem != null)
                {
                    purchaseButton.InitializeWidgetWithIngameCurrencyPriceSafely(skinShopItem.price, ResourcesStrings.GetMoneyIconSpriteName(skinShopItem.moneyType));
                }
                else
                {
                    // Looks for a store product whose skin reward covers exactly this skin, with
                    // quantity 1.
                    var inAppPurchaseProduct = InAppPurchasesManager.GetSufficientProduct(ERewardType.SKIN, new List<int>() { (int)selectedCell.skin }, 1);
                    if (inAppPurchaseProduct != null)
                    {
                        purchaseButton.InitializeWidgetWithTitleSafely(inAppPurchaseProduct.storePriceLabel);
                        UpdateNoAdsUI(inAppPurchaseProduct);
                    }
                    else if (NGUITools.GetActive(purchaseButton.gameObject))
                    {
                        NGUITools.SetActive(purchaseButton.gameObject, false);
                    }
                }
            }
        }
    }

    private void UpdateNoAdsUI(InAppPurchaseProduct inAppPurchaseProduct)
    {
        // The no-ads group is shown only when ads can still be shown and this product can turn
        // them off.
        if (AdsData.Instance.CanShowInterstitialOrBanner && inAppPurchaseProduct.PurchaseCanDisableAD) {
            NGUITools.SetActive(noAdsGroupTransform.gameObject, true);
        } else {
            HideNoAdsUI();
        }
    }

    private void HideNoAdsUI()
    {
        NGUITools.SetActive(noAdsGroupTransform.gameObject, false);
    }

    private void UpdateSkinTitle()
    {
        if (selectedCell != null)
        {
            skinTitleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedSkinTitle(selectedCell.skin));
        }
    }

    public void OnPlayButton()
    {
        if (selectedCell != null)
        {
            // The chosen skin becomes current only if it is selected. The play button shows only
            // for unlocked cells.
            SkinData.Instance.CurrentSkin = selectedCell.skin;
        }

        OnBackButton();
    }

    public void OnBackButton()
    {
        ScreensManager.Instance.PopScreen(0f, 0.5f);
    }

    public void OnPurchaseButton()
    {
        if (selectedCell != null)
        {
            TryPurchase(selectedCell.skin);
        }
    }

    /// <summary>
    /// Follows the same price order as UpdateButtons: an in-game currency item if one exists,
    /// otherwise a store product.
    /// </summary>
    public void TryPurchase(ESkinType skin)
    {
        var skinShopItem = ShopData<SkinShopData>.Instance.GetSufficientShopItem((int)skin);

        if (skinShopItem != null)
        {
            if (UserData.Instance.HasEnoughMoneyFor(skinShopItem))
            {
                UserData.Instance.Purchase(skinShopItem);
                ProcessSkinPurchaseCompleted();
            }
            else
            {
                // Stores a retry of this same purchase in OnInAppPurchasedAction before suggesting
                // that the user buy the missing currency.
                OnInAppPurchasedAction = () =>
                    {
                        TryPurchase(skin);
                    };
                SuggestInAppPurchase(skinShopItem.price, skinShopItem.moneyType);
            }
        }
        else
        {
            var inAppPurchaseProduct = InAppPurchasesManager.GetSufficientProduct(ERewardType.SKIN, new List<int>() { (int)skin }, 1);
            if (inAppPurchaseProduct != null)
                InAppPurchasesManager.PurchaseProductById(inAppPurchaseProduct.StoreProductId, 1);
        }
    }

    protected void ProcessSkinPurchaseCompleted()
    {
        if (selectedCell != null)
        {
            // Re-reads the unlock state from SkinData rather than assuming the purchase unlocked
            // the skin.
            selectedCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(selectedCell.skin);
        }

        MoneyModalWindowUIManager.Instance.UpdateMoneyCount(true);

        UpdateButtons();
        UpdateUnlockedSkinsLabel();
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buySkin);
    }

    protected override void OnInAppPurchaseCompleted(InAppPurchaseProduct purchaseProduct)
    {
        base.OnInAppPurchaseCompleted(purchaseProduct);

        // Only products whose rewards include a skin refresh the shop.
        if (purchaseProduct.RewardsProfit.Any(r => r.RewardType == EEntityType.Skin))
        {
            ProcessSkinPurchaseCompleted();
            UpdateNoAdsUI(purchaseProduct);
        }
    }

    protected void OnUserConfirmiSmartNewsReview()
    {
        if (AdsData.Instance.smartNewsReviewReward.RewardType == EEntityType.Skin)
        {
            // Invoke looks the method up by name after 1 second, so renaming the method breaks
            // this call.
            Invoke("OnUserConfirmiSmartNewsReviewDeferredAction", 1f);
        }
    }

    private void OnUserConfirmiSmartNewsReviewDeferredAction()
    {
        UpdateUnlockedSkinsLabel();

        skinsScroll.ResetPosition();
        // Jumps the scroll to the cell of the reward skin and selects it. If no cell matches, the
        // position left by ResetPosition stays.
        skinsScroll.horizontalScrollBar.value = CalculateDragAmountForCellAtIndex(cells.FindIndex(c => (int)c.skin == AdsData.Instance.smartNewsReviewReward.rewardEntityType));
        UpdateSelection();

        if (selectedCell != null)
        {
            selectedCell.IsUnlocked = SkinData.Instance.IsSkinUnlocked(selectedCell.skin);
        }

        UpdateButtons();
        UpdateSkinTitle();
    }

    #endregion
}
