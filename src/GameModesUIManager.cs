/*
 * Runs the game-mode picker. On enable it hides the volatile parts and reloads the slots from
 * GameModesData, then UpdateGrid builds one cell per slot in sortingOrder and reselects the slot
 * kept in player prefs. Selecting a cell fills the info panel and stores the mode, map, bonus flag
 * and penalty that StartGame later passes to the loading screen. Update refreshes the timer each
 * frame and swaps Play for Refresh once a finite mode has run out of time. Play goes through an
 * optional boost-ad offer, then an optional perk-purchase offer, then StartGame. buyPerkType and
 * videoAdType carry state between these alert and ad callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using UnityEngine;

public class GameModesUIManager : ScreenUIManager
{
    [SerializeField]
    protected UITexture bgTexture;

    [SerializeField]
    protected GameObject infoGroup;

    [SerializeField]
    protected UISprite infoMapPicSprite;

    [SerializeField]
    protected UILabel infoTitleLabel;

    [SerializeField]
    protected GameObject infoTimerGroup;

    [SerializeField]
    protected UILabel infoTimerLabel;

    [SerializeField]
    protected UILabel infoDescriptionLabel;

    [SerializeField]
    protected UIGrid infoGameBonusUIGrid;

    [SerializeField]
    protected List<UISprite> infoReceivedGameBonusSprites = new List<UISprite>();

    [SerializeField]
    protected UIButtonExt playButton;

    [SerializeField]
    protected UIButtonExt refreshButton;

    [SerializeField]
    protected Transform gameModeIconGroupTransform;

    [SerializeField]
    protected UISprite gameModeIconUISprite;

    [SerializeField]
    protected UIScrollView scroll;

    [SerializeField]
    protected UIGridExt grid;

    /// <summary>
    /// Number of perk packs the next purchase asks for; it is put back to 1 after each purchase
    /// attempt started from the perk alert.
    /// </summary>
    private int countPerksPacks = 1;

    /// <summary>
    /// The perk the player is offered, set by ShowAnySuggestionOnStartButton. While it is not
    /// Empty, closing the money window shows the perk alert again; StartGame clears it.
    /// </summary>
    private EPerkType buyPerkType = EPerkType.Empty;

    private int currentPerkSlotId = -1;

    private bool startButtonGameBonusAvailable;

    private int startButtonGameModeLeaveGamePenalty;

    /// <summary>
    /// The value -1 means no mode has been chosen. UpdateInfoGroup uses the same value to hide the
    /// mode icon.
    /// </summary>
    private EGameModeType startButtonGameMode = (EGameModeType)(-1);

    private string startButtonGameMap = string.Empty;

    /// <summary>
    /// Tells the ad callbacks which offer started the video. Only StartGameBoost leads on to
    /// starting the game.
    /// </summary>
    private EAdType videoAdType;

    private UIGameModeCell lastSelected;

    /// <summary>
    /// Cells keyed by slot id. It is cleared and refilled on each grid rebuild.
    /// </summary>
    private Dictionary<Int32, UIGameModeCell> cells = new Dictionary<Int32, UIGameModeCell>();

    private Dictionary<UIGameModeCell, EGameModeType> cellsGameModes = new Dictionary<UIGameModeCell, EGameModeType>();

    private bool rewardedVideoClosed;

    /// <summary>
    /// Non-null while the delayed Play-to-Refresh swap is waiting, so the per-frame UpdateButtons
    /// doesn't start another one.
    /// </summary>
    private Coroutine showRefreshButtonCoroutine;

    /// <summary>
    /// Kept in player prefs. When nothing is stored it falls back to the tutorial's
    /// DefaultSelectGameMode cast to int, which UpdateGrid also uses when the stored id matches no
    /// slot.
    /// </summary>
    private int LastSelectedSlotId
    {
        get
        {
            return PlayerPrefsManager.GetInt(GameModesUIPrefsKeys.SELECTED_SLOT_ID,
                                             (int)GameObjectSingletone<TutorialData>.Instance.DefaultSelectGameMode,
                                             true);
        }

        set { PlayerPrefsManager.SetInt(GameModesUIPrefsKeys.SELECTED_SLOT_ID, value, true, true); }
    }

    protected override void DoOnEnable()
    {
        bgTexture.mainTexture = ScreensManager.renderedSnapshot;
        base.DoOnEnable();
        TopBarUIManager.Instance.Show();
        TopBarUIManager.Instance.HideTitle();
        // Info, buttons and grid stay hidden until the slot data returns and UpdateGrid rebuilds
        // them.
        HideUnstableElements();
        UpdateGameModeSlots();
    }

    protected override void DoOnDisable()
    {
        base.DoOnDisable();
        TutorialUIManager.Instance.HideArrow();
        TutorialUIManager.Instance.UnselectCurrentUIElements();
    }

    /// <summary>
    /// Paired with the unsubscription in RemoveAllEventListeners, so the money-window handler is
    /// attached only while the listeners are set up.
    /// </summary>
    protected override void SetupAllEventListners()
    {
        base.SetupAllEventListners();
        MoneyModalWindowUIManager.Instance.onProductsClosedDelegates += OnMoneyModalWindowClosed;
    }

    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        MoneyModalWindowUIManager.Instance.onProductsClosedDelegates -= OnMoneyModalWindowClosed;
        RemoveRewardableVideoCallbacks();
        RemoveInterstitialAdCallbascks();
    }

    /// <summary>
    /// The indicator shown here is hidden at the end of UpdateGrid, on both the filled and the
    /// empty path.
    /// </summary>
    private void UpdateGameModeSlots()
    {
        UILoadingIndicatorFactory.Show(true, true, null);
        GameObjectSingletone<GameModesData>.Instance.UpdateGameModeSlots(() =>
        {
            UpdateGrid();
        });
    }

    private void HideUnstableElements()
    {
        NGUITools.SetActive(infoGroup.gameObject, false);
        NGUITools.SetActive(playButton.gameObject, false);
        NGUITools.SetActive(refreshButton.gameObject, false);
        NGUITools.SetActive(scroll.gameObject, false);
        NGUITools.SetActive(grid.gameObject, false);
    }

    /// <summary>
    /// Re-offers the pending perk after the money window closes, for example after the player
    /// topped up.
    /// </summary>
    private void OnMoneyModalWindowClosed()
    {
        if (buyPerkType != EPerkType.Empty)
        {
            UIPerkBuyAlertView.ShowAlert(buyPerkType, gameObject, "OnUIPerkBuyAlertView");
        }
    }

    /// <summary>
    /// Button 0 buys. The game starts only from the purchase's success callback. Any other button
    /// starts the game without the perk.
    /// </summary>
    private void OnUIPerkBuyAlertView(int keyPressed)
    {
        if (keyPressed == 0)
        {
            TryPurchasePerks(buyPerkType, countPerksPacks, () =>
            {
                StartGame();
            });
            // Reset as soon as the purchase has begun, before its callback runs.
            countPerksPacks = 1;
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Button 0 plays the boost video, and the game then starts from OnRewardableVideoAdClosed. Any
    /// other button starts at once.
    /// </summary>
    private void OnShowBoostSuggestEventAlertView(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            videoAdType = EAdType.StartGameBoost;
            TryToShowRewardableVideoAd();
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Tries the in-game perk shop first, then an in-app store product. If neither exists, nothing
    /// is purchased and callbackOnSuccess never runs.
    /// </summary>
    private void TryPurchasePerks(EPerkType perkType, int perksPacksCount,
        System.Action callbackOnSuccess = null)
    {
        var shopItem = GameObjectSingletone<PerkShopData>.Instance.GetSufficientShopItem((int)perkType);
        if (shopItem != null)
        {
            // The total cost is the unit price times the pack count, for example price 30 for 2
            // packs checks 60.
            if (UserData.Instance.HasEnoughMoneyFor((int)shopItem.Price * perksPacksCount, shopItem.MoneyType))
            {
                shopItem.Purchase(perksPacksCount, () =>
                {
                    ProcessPerksPurchaseCompleted(perkType);
                    if (callbackOnSuccess != null)
                        callbackOnSuccess.Invoke();
                });
            }
            else
            {
                // Stores a retry of the whole purchase, with the same callback, for when an in-app
                // money purchase completes.
                OnInAppPurchasedAction = () => TryPurchasePerks(perkType, perksPacksCount, callbackOnSuccess);
                ResolveNotEnoughMoney((int)shopItem.Price, shopItem.MoneyType);
            }
        }
        else
        {
            // Looks for a store product of the Perk entity type that carries this perk type's id.
            var sufficientProduct = InAppPurchasesManager.GetSufficientProduct(EEntityType.Perk,
                                                                               new List<int> { (int)perkType },
                                                                               0);
            if (sufficientProduct != null)
            {
                // The store purchase completes asynchronously, so the success callback is parked
                // in OnInAppPurchasedAction.
                OnInAppPurchasedAction = () =>
                {
                    if (callbackOnSuccess != null)
                        callbackOnSuccess.Invoke();
                };
                InAppPurchasesManager.PurchaseProductById(sufficientProduct.StoreProductId);
            }
        }
    }

    /// <summary>
    /// Plays the purchase sound and equips the bought perk in the first empty slot. If no slot is
    /// empty, no perk is activated. Afterwards the remembered slot id goes back to -1.
    /// </summary>
    protected void ProcessPerksPurchaseCompleted(EPerkType perkType)
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buySkin);

        for (var i = 0; i < GameObjectSingletone<PerkData>.Instance.PerkSlots.Count; i++)
        {
            var loopSlot = GameObjectSingletone<PerkData>.Instance.PerkSlots[i];
            if (loopSlot.CurrentPerkType == EPerkType.Empty)
            {
                GameObjectSingletone<PerkData>.Instance.ActivatePerk(loopSlot.id, perkType);
                break;
            }
        }

        for (int i = 0; i < GameObjectSingletone<PerkData>.Instance.PerkSlots.Count; i++)
        {
            PerkSlot slot = GameObjectSingletone<PerkData>.Instance.PerkSlots[i];

            if (slot.CurrentPerkType == perkType)
                break;
        }

        currentPerkSlotId = -1;
    }

    /// <summary>
    /// Callbacks are set before loading so the load result reaches the overrides. The ad type name
    /// is passed with the request.
    /// </summary>
    private void TryToShowRewardableVideoAd()
    {
        SetRewardableVideoCallbacks();
        AdvertiseManager.Instance.TryToLoadRewardableVideoAd(videoAdType.ToString());
    }

    /// <summary>
    /// Clears the closed flag for the new video before showing it.
    /// </summary>
    protected override void OnRewardableVideoAdLoaded()
    {
        base.OnRewardableVideoAdLoaded();
        rewardedVideoClosed = false;
        AdvertiseManager.Instance.ShowRewardableVideoAd();
    }

    /// <summary>
    /// Drops the callbacks and shows the not-available alert. Its answer comes to
    /// OnRewardAdNotAvailableAlertView.
    /// </summary>
    protected override void OnRewardableVideoAdNotLoaded()
    {
        base.OnRewardableVideoAdNotLoaded();
        rewardedVideoClosed = false;
        RemoveRewardableVideoCallbacks();
        ShowRewardAdNotAvailableAlert();
    }

    /// <summary>
    /// Claims the server-side reward for the current ad type. For the start boost the flamethrower
    /// is then set as the boost weapon. This also stops TryShowBoostSuggestion from offering the
    /// boost again while that weapon is set.
    /// </summary>
    protected override void OnRewardedVideoFinished(int amount, string name)
    {
        base.OnRewardedVideoFinished(amount, name);
        UILoadingIndicatorFactory.Show(true, true, null);
        GameObjectSingletone<RewardsData>.Instance.ClaimAdsReward(videoAdType,
                                                                  this,
                                                                  (meResponse, errorResponse) =>
                                                                  {
                                                                      UILoadingIndicatorFactory.Hide();
                                                                      if (videoAdType == EAdType.StartGameBoost)
                                                                      {
                                                                          GameObjectSingletone<WeaponData>.Instance.StartBoostWeaponType = EWeaponType.Flamethrower;
                                                                      }
                                                                  });
    }

    protected override void OnRewardableVideoAdClosed()
    {
        base.OnRewardableVideoAdClosed();
        rewardedVideoClosed = true;
        UILoadingIndicatorFactory.Hide();
        RemoveRewardableVideoCallbacks();
        // Starts the game only when the boost video ran to the end. A video closed early leaves
        // the player on this screen.
        if (AdvertiseManager.Instance.RewardableVideoAdFinished && videoAdType == EAdType.StartGameBoost)
        {
            StartGame();
        }
    }

    protected void OnRewardableVideoAdClosedWithMorePerks()
    {
    }

    /// <summary>
    /// When no boost video is available, the game starts anyway after the alert.
    /// </summary>
    protected override void OnRewardAdNotAvailableAlertView(int indexButton)
    {
        if (videoAdType == EAdType.StartGameBoost)
        {
            StartGame();
        }
    }

    /// <summary>
    /// Rebuilds the cell list from GameModesData. The list is copied before sorting, so the data's
    /// own list is not reordered. Sorting is ascending by sortingOrder, so orders 3, 1, 2 become 1,
    /// 2, 3.
    /// </summary>
    private void UpdateGrid()
    {
        NGUITools.SetActive(grid.gameObject, true);
        cells.Clear();
        List<GameModeSlotItem> slots = new List<GameModeSlotItem>(GameObjectSingletone<GameModesData>.Instance.GameModeSlots);
        slots.Sort((x, y) => x.sortingOrder.CompareTo(y.sortingOrder));
        if (slots != null && slots.Count > 0)
        {
            NGUITools.SetActive(scroll.gameObject, true);
            grid.hideInactive = false;
            List<GameObject> slostToBeFeeded = UIManager.CloneChildrens(grid.transform, slots.Count);

            // A stored slot id that no longer exists falls back to the default, so some matching
            // cell can still be selected.
            if (!slots.Any(cell => cell.slotId == LastSelectedSlotId))
            {
                LastSelectedSlotId = (int)GameObjectSingletone<TutorialData>.Instance.DefaultSelectGameMode;
            }

            for (int i = 0; i < slostToBeFeeded.Count; i++)
            {
                var slotItem = slots[i];
                var gameModeCell = slostToBeFeeded[i].GetComponent<UIGameModeCell>();

                bool isSelected = LastSelectedSlotId == slotItem.slotId;
                gameModeCell.Setup(isSelected, slotItem);
                gameModeCell.onCellClickDelegates = OnCellClick;
                // Moving each cell to the end makes sibling order follow the sorted slot order,
                // which the grid layout uses.
                gameModeCell.CachedTransform.SetAsLastSibling();
                cells[slotItem.slotId] = gameModeCell;
                cellsGameModes[gameModeCell] = slotItem.GameMode;

                if (isSelected)
                {
                    lastSelected = gameModeCell;
                    // Runs the selection logic without the click sound, which fills the info panel
                    // and the start fields for the restored slot.
                    CellClickWithoutPlaySfx(lastSelected);
                }
            }

            grid.hideInactive = true;
            grid.Reposition();
            scroll.panel.UpdateAnchors();
            scroll.panel.Refresh();
            scroll.ResetPosition();

            var boxCollider = grid.GetComponent<BoxCollider>();
            var boxColliderCenter = boxCollider.center;
            boxColliderCenter.z = 1f;
            boxCollider.center = boxColliderCenter;

            // Scrolls so the selected cell is in view after layout and the scroll reset.
            if (lastSelected)
                ScrollingToCell(lastSelected.CachedTransform);
        }
        else
        {
            // With no slots there is nothing to show, so both the list and the info panel stay
            // hidden.
            NGUITools.SetActive(scroll.gameObject, false);
            NGUITools.SetActive(infoGroup.gameObject, false);
        }
        UILoadingIndicatorFactory.Hide();
    }

    /// <summary>
    /// Expects lastSelected to already be the same cell; CellClickWithoutPlaySfx sets it just
    /// before calling. The timer visibility and text are read from lastSelected.
    /// </summary>
    protected void UpdateInfoGroup(UIGameModeCell selectedCell)
    {
        if (selectedCell)
        {
            NGUITools.SetActive(infoGroup.gameObject, true);
            int receivedGameBonusesCount = Mathf.Clamp(selectedCell.GameModeSlotItem.gamesPlayed, 0,
                                                       selectedCell.GameModeSlotItem.gamesTotal);
            infoMapPicSprite.spriteName = selectedCell.MapPicSpriteName;
            infoTitleLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedGameModeBigTitle(selectedCell.GameModeSlotItem.GameMode));
            infoDescriptionLabel.InitializeLabelWithTextSafely(selectedCell.Description);
            if (selectedCell.GameModeSlotItem.gamesTotal > 0)
            {
                NGUITools.SetActive(infoGameBonusUIGrid.gameObject, true);
                // One bonus cell per game in the mode. The first ReceivedGameBonusesCount of them
                // are marked received; with 5 games and 2 received, cells 0 and 1 are ticked and 2
                // to 4 are not.
                List<GameObject> infoGameBonusesToBeFeeded = UIManager.CloneChildrens(infoGameBonusUIGrid.transform, selectedCell.GameModeSlotItem.gamesTotal);
                for (int i = 0; i < infoGameBonusesToBeFeeded.Count; i++)
                {
                    var bonusCell = infoGameBonusesToBeFeeded[i].GetComponent<UIGameModeBonusCell>();
                    bonusCell.Setup(i < selectedCell.ReceivedGameBonusesCount);
                }
                infoGameBonusUIGrid.Reposition();
            }
            else
            {
                NGUITools.SetActive(infoGameBonusUIGrid.gameObject, false);
            }

            // A mode value of -1 means the slot has no mode icon, so the icon group is hidden.
            if (selectedCell.GameModeSlotItem.GameMode != (EGameModeType)(-1))
            {
                NGUITools.SetActive(gameModeIconGroupTransform.gameObject, true);
                gameModeIconUISprite.spriteName = ResourcesStrings.GetGameModeSpriteName(selectedCell.GameModeSlotItem.GameMode);
                gameModeIconUISprite.MakePixelPerfect();
            }
            else
            {
                NGUITools.SetActive(gameModeIconGroupTransform.gameObject, false);
            }

            UpdateButtons();

            if (lastSelected.IsInfinite)
            {
                HideTimer();
            }
            else
            {
                ShowTimer();
            }

            UpdateInfoGroupTimer();
        }
    }

    protected void ShowTimer()
    {
        if (!NGUITools.GetActive(infoTimerGroup))
        {
            NGUITools.SetActive(infoTimerGroup, true);
        }
    }

    protected void HideTimer()
    {
        if (NGUITools.GetActive(infoTimerGroup))
        {
            NGUITools.SetActive(infoTimerGroup, false);
        }
    }

    protected void UpdateInfoGroupTimer()
    {
        if (lastSelected != null && !lastSelected.IsInfinite)
        {
            infoTimerLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(lastSelected.TimeSecondsLeft));            
        }
    }

    protected void ShowRefreshButton()
    {
        if (!NGUITools.GetActive(refreshButton.gameObject))
        {
            NGUITools.SetActive(refreshButton.gameObject, true);
            refreshButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Refresh));
        }
    }

    protected void HideRefreshButton()
    {
        if (NGUITools.GetActive(refreshButton.gameObject))
        {
            NGUITools.SetActive(refreshButton.gameObject, false);
        }
    }

    protected void ShowPlayButton()
    {
        if (!NGUITools.GetActive(playButton.gameObject))
        {
            NGUITools.SetActive(playButton.gameObject, true);
            playButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.Common_Play));
        }
    }

    protected void HidePlayButton()
    {
        if (NGUITools.GetActive(playButton.gameObject))
        {
            NGUITools.SetActive(playButton.gameObject, false);
        }
    }

    /// <summary>
    /// A finite mode whose time is up gets Refresh in place of Play after a one-second delay. Any
    /// other selected mode shows Play and hides Refresh.
    /// </summary>
    protected void UpdateButtons()
    {
        if (lastSelected != null)
        {
            if (!lastSelected.IsInfinite && lastSelected.TimeSecondsLeft <= 0)
            {
                if (showRefreshButtonCoroutine == null)
                {
                    showRefreshButtonCoroutine = StartCoroutine(ShowRefreshButtonCoroutine(1f));
                }
            }
            else
            {
                HideRefreshButton();
                ShowPlayButton();
            }
        }
    }

    /// <summary>
    /// Waits, then swaps the buttons and clears the handle, so the next expiry can start a new
    /// delay.
    /// </summary>
    private IEnumerator ShowRefreshButtonCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        HidePlayButton();
        ShowRefreshButton();
        showRefreshButtonCoroutine = null;
    }

    /// <summary>
    /// Keeps the countdown text and the Play/Refresh choice current every frame.
    /// </summary>
    protected void Update()
    {
        base.Update();

        UpdateInfoGroupTimer();
        UpdateButtons();
    }

    /// <summary>
    /// Turns the cell's position into a scrollbar fraction: (−y − activeHeight/2 + cellHeight/2) /
    /// (contentHeight − activeHeight). A cell at y = −600 with activeHeight 640, cellHeight 160 and
    /// content height 1600 gives (600 − 320 + 80) / 960 = 0.375.
    /// </summary>
    protected virtual void ScrollingToCell(Transform cellTransform)
    {
        if (cellTransform)
        {
            var ContentBounds = NGUIMath.CalculateRelativeWidgetBounds(grid.transform);
            float height = ContentBounds.size.y;
            float position = 0f;

            position = -cellTransform.localPosition.y;
            position -= mRoot.activeHeight * 0.5f;
            position += grid.cellHeight * 0.5f;
            scroll.verticalScrollBar.Set(position / (height - mRoot.activeHeight));
        }
    }

    /// <summary>
    /// Back always leaves this screen and reports the press as handled.
    /// </summary>
    protected override bool OnAndroidBackButton()
    {
        base.OnAndroidBackButton();
        ScreensManager.Instance.PopScreen();
        return true;
    }

    public void OnRefreshButtonClick()
    {
        UILoadingIndicatorFactory.Show(true, true, null);
        UpdateGameModeSlots();
    }

    public void OnPlayButtonClick()
    {
        TryShowBoostSuggestion();
    }

    /// <summary>
    /// The boost ad is offered only when the mode allows boosts, both tutorials are done, no boost
    /// weapon is set yet and AdsData allows the ad. Otherwise the flow goes straight to the perk
    /// offer.
    /// </summary>
    private void TryShowBoostSuggestion()
    {
        if (lastSelected.GameModeSlotItem.allowedWithBoost && GameObjectSingletone<TutorialData>.Instance.IsSandboxCompleted
                                                           && GameObjectSingletone<TutorialData>.Instance.IsTrainingGameCompleted
                                                           && GameObjectSingletone<WeaponData>.Instance.StartBoostWeaponType == EWeaponType.Empty)
        {
            UILoadingIndicatorFactory.Show(true, true, null);
            // The ad state arrives asynchronously, so the indicator covers the wait.
            GameObjectSingletone<AdsData>.Instance.GetAdState(EAdType.StartGameBoost, (canShow) =>
            {
                UILoadingIndicatorFactory.Hide();
                if (canShow)
                {
                    var alertTitle = GameStrings.GetLocalizedString(GameStrings.SuggestBoostAlertTitle);
                    var alertMessage = GameStrings.GetLocalizedString(GameStrings.SuggestBoostAlertMessage);
                    var alertFirstButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Yes);
                    UIImageAlertViewController.ShowAlert(ResourcesStrings.AV_startGameBoost_TexurePath,
                                                         alertTitle,
                                                         alertMessage,
                                                         false,
                                                         new KeyValuePair<string, string>(alertFirstButtonTitle, ResourcesStrings.AdsIcon),
                                                         null,
                                                         null,
                                                         gameObject,
                                                         "OnShowBoostSuggestEventAlertView",
                                                         null,
                                                         "adsboost");
                }
                else
                {
                    ShowAnySuggestionOnStartButton();
                }
            });
        }
        else
        {
            ShowAnySuggestionOnStartButton();
        }
    }

    /// <summary>
    /// Looks for the first equipped perk slot whose perk count is 0 and offers to buy that perk if
    /// the StartGamePerk ad state allows it. Otherwise the game starts directly.
    /// </summary>
    private void ShowAnySuggestionOnStartButton()
    {
        // Reset first, so a perk left over from an earlier attempt is never offered.
        buyPerkType = EPerkType.Empty;
        if (GameObjectSingletone<TutorialData>.Instance.IsSandboxCompleted
            && GameObjectSingletone<TutorialData>.Instance.IsTrainingGameCompleted
            && !GameObjectSingletone<PerkData>.Instance.SlotsAreEmpty())
        {
            foreach (var slot in GameObjectSingletone<PerkData>.Instance.PerkSlots)
            {
                if (slot.CurrentPerkType != EPerkType.Empty && GameObjectSingletone<PerkData>.Instance.GetPerksCount(slot.CurrentPerkType) == 0)
                {
                    currentPerkSlotId = slot.id;
                    buyPerkType = slot.CurrentPerkType;
                    break;
                }
            }
        }

        if (buyPerkType != EPerkType.Empty)
        {
            GameObjectSingletone<AdsData>.Instance.GetAdState(EAdType.StartGamePerk, canShow =>
            {
                if (canShow)
                {
                    UIPerkBuyAlertView.ShowAlert(buyPerkType, gameObject, "OnUIPerkBuyAlertView");
                }
                else
                {
                    StartGame();
                }
            });
        }
        else
        {
            StartGame();
        }
    }

    /// <summary>
    /// Clears the pending perk so closing the money window later doesn't re-offer it. The mode,
    /// map, bonus flag and penalty are the values stored by the last successful cell selection.
    /// </summary>
    private void StartGame()
    {
        buyPerkType = EPerkType.Empty;
        ScreensManager.Instance.PushGameLoadingScreen(startButtonGameMode, startButtonGameMap, startButtonGameBonusAvailable,
                                             startButtonGameModeLeaveGamePenalty);
    }

    /// <summary>
    /// The clicked-cell path: it adds the click sound to the shared selection logic.
    /// </summary>
    public void OnCellClick(UIGameModeCell cell)
    {
        AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
        CellClickWithoutPlaySfx(cell);
    }

    private void CellClickWithoutPlaySfx(UIGameModeCell cell)
    {
        // Cells locked by required level are only deselected. The previous selection, the info
        // panel and the start fields stay as they were.
        if (cell.IsAvailableByRequredLevel)
        {
            if (lastSelected != null && lastSelected != cell)
            {
                lastSelected.IsSelected = false;
            }

            cell.IsSelected = true;
            lastSelected = cell;
            UpdateInfoGroup(lastSelected);
            LastSelectedSlotId = cell.GameModeSlotItem.slotId;
            startButtonGameMode = cell.GameModeSlotItem.GameMode;
            startButtonGameMap = cell.GameModeSlotItem.gameMap;
            // The bonus is available while games remain: 2 of 3 played gives true, 3 of 3 gives
            // false.
            startButtonGameBonusAvailable = cell.GameModeSlotItem.gamesPlayed < cell.GameModeSlotItem.gamesTotal;
            startButtonGameModeLeaveGamePenalty = cell.GameModeSlotItem.leaveGamePenalty;
        }
        else
        {
            cell.IsSelected = false;
        }
    }
}
