/*
 * Runs the free-gift screen. On enable it dresses the top bar, shows a loading indicator and asks
 * FreeGiftData for the gift; its callback either opens the gift box and claims the rewards, or
 * shows the countdown. Claiming calls RewardsData.ClaimRewards, then FreeGiftData.UpdateFreeGift,
 * then shows the reward in the box. Each frame Update refreshes the countdown and brings the timer
 * and continue button back once the box animations stop. The double button runs a chain through an
 * alert, a rewarded video and the ad callbacks, and it depends on currentReward having been set by
 * the claim.
 */
using System.Collections.Generic;
using UnityEngine;

public class FreeGiftUIManager : ScreenUIManager
{
    public UITexture bgTexture;
    public UIGiftBox giftBox;
    public UILabel giftTimerLabel;

    public UIButtonExt continueButton;

    public UIButtonExt doubleButton;

    /// <summary>
    /// Wraps only the first claimed reward. It picks the alert texture, gates the double-reward
    /// claim and holds the doubled count shown after the video; while it is null the double flow
    /// changes nothing.
    /// </summary>
    private RewardItem currentReward;

    /// <summary>
    /// Read again inside the GetFreeGiftReward callback, so it reflects the data just fetched
    /// rather than the state at enable time.
    /// </summary>
    private bool HaveGift
    {
        get { return GameObjectSingletone<FreeGiftData>.Instance.CanClaimFreeGift; }
    }

    /// <summary>
    /// The countdown seconds as text with localized day, hour, minute and second units.
    /// </summary>
    private string GiftTimerString
    {
        get
        {
            return StringTools.FloatTimeTo24hTextFormat(GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds,
                                                                       GameStrings.GetLocalizedString(GameStrings.TimeDays),
                                                                       GameStrings.GetLocalizedString(GameStrings.TimeHour),
                                                                       GameStrings.GetLocalizedString(GameStrings.TimeMinutes),
                                                                       GameStrings.GetLocalizedString(GameStrings.TimeSeconds));
        }
    }

    protected override void DoOnEnable()
    {
        // Uses the snapshot kept by ScreensManager as the background, so the previous screen shows
        // behind this one.
        bgTexture.mainTexture = ScreensManager.renderedSnapshot;
        TopBarUIManager.Instance.Show();
        TopBarUIManager.Instance.HideBackButton();
        TopBarUIManager.Instance.ExpBar.HideExperienceUI();
        TopBarUIManager.Instance.LeaguesBar.HideLeaguesUI();
        TopBarUIManager.Instance.HideAddMoneyButton();
        TopBarUIManager.Instance.HideTitle();
        // The double button is enabled and titled here. The load callback then hides it for the
        // gift box or keeps it on with the timer.
        NGUITools.SetActive(doubleButton.gameObject, true);
        doubleButton.InitializeWidgetWithTitleSafely(GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardButtonTitle));
        TutorialUIManager.Instance.Hide();
        base.DoOnEnable();
        // Blocks input until the gift state arrives; the callback hides the indicator before it
        // branches.
        UILoadingIndicatorFactory.Show(true, true, null);
        GameObjectSingletone<FreeGiftData>.Instance.GetFreeGiftReward(() =>
        {
            UILoadingIndicatorFactory.Hide();
            if (HaveGift)
            {
                ShowGiftBox();
                // Called right after ShowGiftBox has started the idle animation, which
                // TryClaimReward requires.
                TryClaimReward();
            }
            else
            {
                HideGiftBox();
                ShowTimer();
            }
        });
    }

    /// <summary>
    /// Also drops the rewarded-video callbacks, so ad events no longer reach this screen once it
    /// stops listening.
    /// </summary>
    protected override void RemoveAllEventListeners()
    {
        base.RemoveAllEventListeners();
        RemoveRewardableVideoCallbacks();
    }

    /// <summary>
    /// Hides the timer, the continue button and the double button while the box is shown. Update
    /// restores them once both box animations are over.
    /// </summary>
    private void ShowGiftBox()
    {
        NGUITools.SetActive(giftTimerLabel.gameObject, false);
        HideContinueButton();
        NGUITools.SetActive(doubleButton.gameObject, false);
        NGUITools.SetActive(giftBox.CachedGameObject, true);
        giftBox.ShowIdleAnimation();
    }

    private void HideGiftBox()
    {
        NGUITools.SetActive(giftBox.CachedGameObject, false);
    }

    private void ShowTimer()
    {
        NGUITools.SetActive(doubleButton.gameObject, true);
        NGUITools.SetActive(giftTimerLabel.gameObject, true);
        UpdateGiftTimerLabel();
    }

    private void HideContinueButton()
    {
        NGUITools.SetActive(continueButton.gameObject, false);
    }

    private void ShowContinueButton()
    {
        NGUITools.SetActive(continueButton.gameObject, true);
    }

    private void UpdateGiftTimerLabel()
    {
        // Puts the formatted countdown into the localized timer template.
        giftTimerLabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.FreeGift_TimerFormat), GiftTimerString));
    }

    protected void Update()
    {
        base.Update();
        // The label's visibility stands for timer mode, so the text is only refreshed while it is
        // shown.
        if (NGUITools.GetActive(giftTimerLabel.gameObject))
        {
            UpdateGiftTimerLabel();
            if (GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds <= 0)
            {
                NGUITools.SetActive(giftTimerLabel.gameObject, false);
            }
        }

        // After the box animations end, the timer and continue button come back, but only while a
        // countdown is still running. With a countdown of zero the label stays hidden, which keeps
        // the zero-countdown check above from showing and hiding it every frame.
        if (!giftBox.IsIdleAnimationPlaying && !giftBox.IsRewardAnimationPlaying &&
            !NGUITools.GetActive(giftTimerLabel.gameObject) &&
            GameObjectSingletone<FreeGiftData>.Instance.FreeGiftCountdownSeconds > 0)
        {
            ShowTimer();
            ShowContinueButton();
        }
    }

    /// <summary>
    /// Back acts like Continue only while that button is visible. Otherwise it returns false and
    /// leaves the press unhandled here.
    /// </summary>
    protected override bool OnAndroidBackButton()
    {
        base.OnAndroidBackButton();
        if (NGUITools.GetActive(continueButton.gameObject))
        {
            OnContinueButton();
            return true;
        }

        return false;
    }

    public void OnDoubleButtonClick()
    {
        var alertTitle = GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardButtonTitle);
        var alertMessage = GameStrings.GetLocalizedString(GameStrings.FreeGift_DoubleRewardMessage);
        var alertFirstButtonTitle = GameStrings.GetLocalizedString(GameStrings.Common_Ok);
        // Soft-currency rewards get the soft x2 picture. Any other type, or a null reward, gets
        // the hard one.
        var alertTexturePath = currentReward != null && currentReward.rewardEntityType == RewardEntityTypes.SoftCurrency
            ? ResourcesStrings.AV_softX2_TexurePath
            : ResourcesStrings.AV_hardX2_TexurePath;

        // The chosen button comes back by name to OnDoubleMoneySuggestEventAlertView on this
        // screen's GameObject.
        UIImageAlertViewController.ShowAlert(alertTexturePath, 
                                             alertTitle, 
                                             alertMessage, 
                                             false,
                                             new KeyValuePair<string, string>(alertFirstButtonTitle, ResourcesStrings.AdsIcon),
                                             null,
                                             null,
                                             gameObject,
                                             "OnDoubleMoneySuggestEventAlertView",
                                             null,
                                             "freegiftmultiplier");
    }

    public void OnContinueButton()
    {
        ScreensManager.Instance.PopScreen();
    }

    /// <summary>
    /// Nothing happens unless the gift can be claimed, the box is active and idling, and at least
    /// one reward exists. So no loading indicator is left open when the list is empty.
    /// </summary>
    private void TryClaimReward()
    {
        if (HaveGift)
        {
            if (NGUITools.GetActive(giftBox.CachedGameObject) && giftBox.IsIdleAnimationPlaying)
            {
                var rewards = GameObjectSingletone<FreeGiftData>.Instance.FreeGiftRewards;
                if (rewards.Count > 0)
                {
                    UILoadingIndicatorFactory.Show(true, true, null);
                    currentReward = new RewardItem(rewards[0]);

                    // Every reward in the list is claimed, but only rewards[0] is displayed. The
                    // box opens only after the gift state has been refreshed too.
                    GameObjectSingletone<RewardsData>.Instance.ClaimRewards("box", rewards, () =>
                    {
                        GameObjectSingletone<FreeGiftData>.Instance.UpdateFreeGift(() =>
                        {
                            UILoadingIndicatorFactory.Hide();
                            giftBox.ShowReward(currentReward, true);
                        });
                    });
                }
            }
        }
    }

    /// <summary>
    /// Only button 0 starts the ad. Callbacks are registered before loading so the load result
    /// reaches the overrides below.
    /// </summary>
    private void OnDoubleMoneySuggestEventAlertView(int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            UILoadingIndicatorFactory.Show(true, true, null);
            SetRewardableVideoCallbacks();
            AdvertiseManager.Instance.TryToLoadRewardableVideoAd(EAdType.DailyGift.ToString());
        }
    }

    protected override void OnRewardableVideoAdLoaded()
    {
        base.OnRewardableVideoAdLoaded();
        AdvertiseManager.Instance.ShowRewardableVideoAd();
    }

    protected override void OnRewardableVideoAdNotLoaded()
    {
        base.OnRewardableVideoAdNotLoaded();
        UILoadingIndicatorFactory.Hide();
        RemoveRewardableVideoCallbacks();
        ShowRewardAdNotAvailableAlert();
    }

    /// <summary>
    /// Claims the double reward on the data side; the shown count is doubled later, when the ad
    /// closes.
    /// </summary>
    protected override void OnRewardedVideoFinished(int amount, string name)
    {
        base.OnRewardedVideoFinished(amount, name);

        if (currentReward != null)
        {
            UILoadingIndicatorFactory.Show(true, true, null);
            GameObjectSingletone<FreeGiftData>.Instance.ClaimFreeGiftDoubleReward(UILoadingIndicatorFactory.Hide);
        }
    }

    /// <summary>
    /// Doubles the shown count only if the video ran to the end, for example 50 becomes 100. The
    /// double button is then hidden so the reward can't be doubled twice from this screen.
    /// </summary>
    protected override void OnRewardableVideoAdClosed()
    {
        base.OnRewardableVideoAdClosed();
        UILoadingIndicatorFactory.Hide();
        RemoveRewardableVideoCallbacks();
        if (currentReward != null && AdvertiseManager.Instance.RewardableVideoAdFinished)
        {
            currentReward.RewardEntityCount *= 2;
            giftBox.ShowReward(currentReward, false);
            NGUITools.SetActive(doubleButton.gameObject, false);
        }
    }
}
