/*
 * Builds and animates an in-app offer alert that lists the offer's rewards, its name, its discount
 * and the store price, and counts down until the offer stops showing. ShowAlert gathers the
 * product's rewards and a localized title and hands them to the alert factory with the prefab
 * path. Show fills the reward grid, starts the countdown and sizes the background. Present plays a
 * chain of tweens, each stage started from the previous stage's finish callback, and Update ticks
 * the countdown every frame. The reward cell list is filled by Show and read by Present, so only
 * cells set up there get an entry animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class UIBuyOfferAlertView : UIAlertViewControllerBase
{
	#region Fields
	[SerializeField] protected UILabel timerLabel;
	[SerializeField] protected Transform redRibbonTransform;
    [SerializeField] protected UILabel offerNameLabel;
    [SerializeField] protected UISprite redRibbonCentralPartSprite;
    [SerializeField] protected GameObject saleGroup;
    [SerializeField] protected UILabel saleLabel;
    [SerializeField] protected UIScrollView rewardsUIScrollView; 
    [SerializeField] protected UIGridExt rewardsUIGridExt;
    /// <summary>
    /// Local position the content group slides from at the start of Present; the slide always ends
    /// at zero.
    /// </summary>
    [SerializeField] protected Vector3 contentDefaultPosition = Vector3.zero;

    /// <summary>
    /// Cells configured in Show, kept so Present can start each one's appearance animation once the
    /// grid becomes visible.
    /// </summary>
    private List<OfferRewardCellUIController> offerRewardsCellsUIControllers = new List<OfferRewardCellUIController>();
    /// <summary>
    /// Countdown to the end of the offer. It is null when no countdown runs, and both Update and
    /// OfferTimerString check for that.
    /// </summary>
    private Timer offerTimer;
    #endregion

	/// <summary>
	/// Formats the seconds left as a 24-hour clock string, or returns an empty string when there is
	/// no timer.
	/// </summary>
	private string OfferTimerString ()
	{
        if(offerTimer == null)
		{
			return string.Empty;
		}
        return StringTools.FloatTimeTo24hClockFormat(offerTimer.GetLeftSecond());
	}

    public void Show(string alertTitleString_, List<RewardItem> rewards, PackOfferItem offerItem, InAppPurchaseProduct product)
	{
		// Asks for as many grid children as there are rewards. The loop stops at the shorter of
		// the two lists, so if fewer objects come back, the extra rewards are not shown.
		List<GameObject> instantiatedObjects = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);

		for (int i=0; i<instantiatedObjects.Count && i<rewards.Count; i++) 
		{
			GameObject instantiatedObject = instantiatedObjects[i];
			if(instantiatedObject)
			{
				OfferRewardCellUIController rewardUIController = instantiatedObject.GetComponent<OfferRewardCellUIController>();
				if(rewardUIController)
				{
					rewardUIController.Setup(rewards[i]);
					offerRewardsCellsUIControllers.Add(rewardUIController);
				}
			}
		}

		// Seconds from the data clock's current time to the offer's end, minus one. An end 90.4 s
		// away gives 89.4, so a timer starts. With 1.8 s left it gives 0.8, so the timer label is
		// hidden and no countdown runs.
		double totallTimeInSeconds = (offerItem.GetEndShowOfferTime() - GameObjectSingletone<PackOfferData>.Instance.Now()).TotalSeconds - 1;
		if(totallTimeInSeconds  > 1)
        {
            offerTimer = new Timer((float)totallTimeInSeconds, Timer.ETimerState.Runned, null);
        } else {
            NGUITools.SetActive(timerLabel.gameObject, false);
        }

        offerNameLabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Offers_OfferName(offerItem.Type)));
        // The sale value is shown as a negative percentage, so 30 becomes "-30%".
        saleLabel.InitializeLabelWithTextSafely(string.Format("-{0}%", offerItem.saleWithPack));
		
        string priceString = product.storePriceLabel;
		// The background width covers at most six cells, plus both margins and 50 extra units.
		// With cellWidth 120, margins of 20 each and nine rewards, count is 6 and the width is 720
		// + 40 + 50 = 810. The other cells lie beyond that width, inside the scroll view.
		int count = rewards.Count <= 6 ? rewards.Count : 6;
		int newWidth = (int)((rewardsUIGridExt.cellWidth*count)+LeftMargin+RightMargin) + 50;
		backgroundSprite.width = newWidth;
		// The cells are laid out and the scroll view reset only after the width change, so the
		// grid starts from its beginning.
		rewardsUIGridExt.Reposition();
        rewardsUIScrollView.ResetPosition();
		
		// The store price label becomes the confirmation button title, with no icon.
		Show(alertTitleString_, new KeyValuePair<string, string>(priceString, null));
    }

    public static void ShowAlert(PackOfferItem offerItem, InAppPurchaseProduct product, GameObject alertEventsTarget_, string alertCallbackMethod_)
    {
        UIAlertViewFactory.Instance.PrepareToShow();

		List<RewardItem> rewards = new List<RewardItem>();
		// The product's rewards are collected into a new list, which is what gets passed on.
		rewards.AddRange(product.RewardsProfit);

        string alertTitleString = GameStrings.GetLocalizedString(GameStrings.Offers_OfferAlertTitle);
		
		// Entries follow the order and types of Show's parameters: title, rewards, offer item,
		// product.
		object[] parameters = new object[] {alertTitleString, rewards, offerItem, product};

        UIAlertViewFactory.Instance.ShowAlertGeneric<UIBuyOfferAlertView>(parameters, alertEventsTarget_, alertCallbackMethod_, null, "Prefabs/UI/AlertViews/UIBuyOfferAlertView", false, false, "buyoffer");		
    }

    protected override void Present()
	{
		if(onAlertViewWillAppear != null)
		{
			onAlertViewWillAppear(this);
		}

		// A multi-alpha tween under the alert is rewound and disabled, so it does not play
		// alongside the tweens started here.
		UIMultiAlphaTween multitween =  gameObject.GetComponentInChildren<UIMultiAlphaTween>();
		if (multitween != null)
		{
			multitween.ResetToBeginning();
			multitween.enabled = false;
		}

		isDisappearAnimationPlaying = false;
		isAppearAnimationPlaying = true;
		
		// Every animated part except the title starts hidden. Each one is reactivated by the tween
		// stage that introduces it.
		NGUITools.SetActive(rewardsUIGridExt.gameObject, false);
		NGUITools.SetActive(redRibbonTransform.gameObject, false);
        NGUITools.SetActive(offerNameLabel.gameObject, false);
        NGUITools.SetActive(saleGroup.gameObject, false);
        NGUITools.SetActive(confirmationButton.gameObject, false);
        NGUITools.SetActive(titleLabel.gameObject, true);
		
		// Stage one: the content group bounces from contentDefaultPosition to zero over 0.666 s.
		TweenPosition movetween = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, 0.666f);
		movetween.delay = 0;
		movetween.from = contentDefaultPosition;
		movetween.to = Vector3.zero;
		movetween.method = UITweener.Method.BounceIn;
		movetween.style = UITweener.Style.Once;
		
		// Runs when the slide ends. It shows the ribbon and widens its centre, and in the same
		// call starts the reward cells and the confirmation button without waiting for the ribbon.
		EventDelegate.Callback moveTweenEnd = delegate()
		{
			NGUITools.SetActive(redRibbonTransform.gameObject, true);
			
			TweenWidth redRibbonCentralPartTween = UITweener.Begin<TweenWidth>(redRibbonCentralPartSprite.cachedGameObject, 0.4f);
			redRibbonCentralPartTween.delay = 0;
			redRibbonCentralPartTween.from = 100;
			// The ribbon's centre grows from 100 to 818 units wide over 0.4 s.
			redRibbonCentralPartTween.to = 818;
			redRibbonCentralPartTween.method = UITweener.Method.EaseOut;
			redRibbonCentralPartTween.style = UITweener.Style.Once;
			
			// After the ribbon widens, the offer name scales in from zero, and when that finishes
			// the sale group scales in.
			EventDelegate.Callback redRibbonCentralPartTweenEnd = delegate()
			{
                NGUITools.SetActive(offerNameLabel.gameObject, true);
				
                TweenScale offerNameLabelTween = UITweener.Begin<TweenScale>(offerNameLabel.gameObject, 0.5f);
                offerNameLabelTween.delay = 0.0f;
                offerNameLabelTween.from = Vector3.zero;
                offerNameLabelTween.to = Vector3.one;
                offerNameLabelTween.method = UITweener.Method.BounceIn;
                offerNameLabelTween.style = UITweener.Style.Once;

                EventDelegate.Callback offerNameLabelTweenEnd = delegate()
                {
                    NGUITools.SetActive(saleGroup.gameObject, true);

                    TweenScale saleGroupTween = UITweener.Begin<TweenScale>(saleGroup.gameObject, 0.5f);
                    saleGroupTween.delay = 0.0f;
                    saleGroupTween.from = Vector3.zero;
                    saleGroupTween.to = Vector3.one;
                    saleGroupTween.method = UITweener.Method.BounceIn;
                    saleGroupTween.style = UITweener.Style.Once;
                    saleGroupTween.Sample(0, false);
                };
                offerNameLabelTween.SetOnFinished(offerNameLabelTweenEnd);

                offerNameLabelTween.Sample(0, false);
			};
			EventDelegate redRibbonCentralPartTweenEndDelegate = new EventDelegate(redRibbonCentralPartTweenEnd);
			// oneShot removes the callback after it fires once, so the chain is not started again
			// if the tween replays.
			redRibbonCentralPartTweenEndDelegate.oneShot = true;
			redRibbonCentralPartTween.SetOnFinished(redRibbonCentralPartTweenEndDelegate);
			
			// Sample(0) applies the tween's start value at once, so the part does not show its
			// final state for a frame before the tween runs.
			redRibbonCentralPartTween.Sample(0, false);

			NGUITools.SetActive(rewardsUIGridExt.gameObject, true);
            rewardsUIScrollView.ResetPosition();

			OnAppear();

			float itemAnimationDelay = 0.35f;
			float initialDelay = 0;

            for (int i = 0; i < offerRewardsCellsUIControllers.Count; i++) 
			{
                OfferRewardCellUIController cell = offerRewardsCellsUIControllers[i];
                if (cell)
                {
                    // Every cell gets the same delays, 0.35 and 0.
                    cell.ShowAppearanceAnimation(itemAnimationDelay, initialDelay);
                }
			}

            NGUITools.SetActive(confirmationButton.gameObject, true);

            TweenScale confirmButtonTween = UITweener.Begin<TweenScale>(confirmationButton.gameObject, 0.5f);
            confirmButtonTween.delay = 0.0f;
            confirmButtonTween.from = Vector3.zero;
            confirmButtonTween.to = Vector3.one;
            confirmButtonTween.method = UITweener.Method.BounceIn;
            confirmButtonTween.style = UITweener.Style.Once;
            confirmButtonTween.Sample(0, false);
		};
		EventDelegate moveTweenEndDelegate = new EventDelegate(moveTweenEnd);
		moveTweenEndDelegate.oneShot = true;
		movetween.SetOnFinished(moveTweenEndDelegate);
		
		movetween.Sample(0, false);

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow);
	}
	
	/// <summary>
	/// Counts the offer timer down each frame while seconds remain and refreshes the label. At zero
	/// it hides the label and drops the timer, so later frames skip this work.
	/// </summary>
	protected void Update()
	{
		base.Update();

		if(offerTimer != null)
		{
			if (offerTimer.GetLeftSecond() > 0) 
			{
				offerTimer.UpdateTime ();
                timerLabel.text = OfferTimerString();
			}
            else
            {
                NGUITools.SetActive(timerLabel.gameObject, false);
				offerTimer=null;
			}
		}
	}

    /// <summary>
    /// Both overrides are empty, so the base class's repositioning does not run; the layout comes
    /// from Show's width change and grid reposition.
    /// </summary>
    protected override void Reposition()
    {
    }
	
	protected override void RepositionOfButtons()
	{
	}
}
