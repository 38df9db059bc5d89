/*
 * Shows a level-up alert with the new level number, the rewards earned and a header of ribbon,
 * skull, weapons and chain that animates in piece by piece. ShowAlert collects the level rewards,
 * appends a max-health reward and sorts the list. It then passes everything to the alert factory
 * with the prefab path. Show fills the reward grid and sets the level label. Present hides the
 * animated parts and runs a chain of tweens, each stage started from the previous stage's finish
 * callback, ending with the reward cells and a delayed confirmation button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// One header weapon together with the local position it slides in from; the slide always ends at
/// zero.
/// </summary>
[Serializable]
public class WeaponAnimationData
{
	public Transform weaponTransform;
	public Vector3 defaultWeaponPosition = Vector3.zero;
}

[ExecuteInEditMode]
public class UILevelUpAlertView : UIAlertViewControllerBase 
{
	#region Fields
	[SerializeField] protected Transform redRibbonTransform;
	[SerializeField] protected Transform skullTransform;
	/// <summary>
	/// Weapons are animated in array order. Null entries and entries without a transform are
	/// skipped.
	/// </summary>
	[SerializeField] protected WeaponAnimationData[] weaponsAnimationData;
	[SerializeField] protected Transform chainTransform;
	[SerializeField] protected UILabel levelUILabel;
    [SerializeField] protected UIScrollView rewardsUIScrollView;
    [SerializeField] protected UIGridExt rewardsUIGridExt;
	/// <summary>
	/// Start offsets for the skull, chain, content group and level label; each tween moves its part
	/// from here to zero.
	/// </summary>
	[SerializeField] protected Vector3 skullDefaultPosition = Vector3.zero;
	[SerializeField] protected Vector3 chainDefaultPosition = Vector3.zero;
    [SerializeField] protected Vector3 contentDefaultPosition = Vector3.zero;
	[SerializeField] protected Vector3 levelDefaultPosition = Vector3.zero;

	/// <summary>
	/// Cells set up by Show. Present plays their appearance animation after the content group
	/// lands.
	/// </summary>
	private List<LevelUpRewardCellUIController> levelUpRewardsCellsUIControllers = new List<LevelUpRewardCellUIController>();
	#endregion

    public void Show(string alertTitleString_, int newLevel, List<RewardItem> rewards, KeyValuePair<string, string> confirmationBtnTitleIconPair_)
	{
		levelUILabel.InitializeLabelWithTextSafely(newLevel.ToString());

		// The loop below stops at the shorter of the clone list and the reward list.
		List<GameObject> instantiatedObjects = UIManager.CloneChildrens(rewardsUIGridExt.transform, rewards.Count);

		for (int i=0; i<instantiatedObjects.Count && i<rewards.Count; i++) 
		{
			GameObject instantiatedObject = instantiatedObjects[i];
			if(instantiatedObject)
			{
				LevelUpRewardCellUIController rewardUIController = instantiatedObject.GetComponent<LevelUpRewardCellUIController>();

				if(rewardUIController && rewards[i].RewardEntityCount > 0 || rewards[i].RewardType != EEntityType.MaxHealth)
				{
					rewardUIController.Setup(rewards[i]);
					levelUpRewardsCellsUIControllers.Add(rewardUIController);
				} else
				{
					// Cells that are not set up are hidden and left out of the list that Present
					// animates.
					NGUITools.SetActive(instantiatedObject.gameObject, false);
				}
			}
		}
        // The grid is laid out after any cells are deactivated, then the scroll view is reset to
        // its start.
        rewardsUIGridExt.Reposition();
        rewardsUIScrollView.ResetPosition();

		Show(alertTitleString_, confirmationBtnTitleIconPair_);
    }

	public static void ShowAlert(int newLevel, int lastlevel, int maxHealthDelta, GameObject alertEventsTarget_, string alertCallbackMethod_, string alertUpdateMethod_ = null)
    {
        UIAlertViewFactory.Instance.PrepareToShow();

		List<RewardItem> rewards =   new List<RewardItem>();
		// Rewards for this level change come from game data for newLevel and lastlevel.
		rewards.AddRange(GameObjectSingletone<GameData>.Instance.GetLevelUpRewardsForLevels(newLevel, lastlevel));

		// The health increase is always added as its own reward, whatever the value of
		// maxHealthDelta.
		RewardItem levelUpHealthReward = new RewardItem();
		levelUpHealthReward.RewardType = EEntityType.MaxHealth;
		levelUpHealthReward.RewardEntityCount = maxHealthDelta;
		rewards.Add(levelUpHealthReward);

		// Rewards are sorted by the numeric RewardType value, and within one RewardType by
		// rewardEntityType. For example, types 3, 1, 3 come out as 1, 3, 3, with the two type-3
		// items ordered by their rewardEntityType.
		rewards.Sort((RewardItem x, RewardItem y) => x.RewardType == y.RewardType? x.rewardEntityType.CompareTo(y.rewardEntityType) : ((int)x.RewardType).CompareTo((int)y.RewardType));

        string alertTitleString =  GameStrings.GetLocalizedString(GameStrings.LevelUp_TitleAV);
		// Entries follow Show's parameters: title, level, rewards, and the localized button title
		// paired with an empty icon name.
		object[] parameters = new object[] {alertTitleString, newLevel, rewards, new KeyValuePair<string, string>(GameStrings.GetLocalizedString(GameStrings.LevelUp_BtnTitleAV), string.Empty)};

        UIAlertViewFactory.Instance.ShowAlertGeneric<UILevelUpAlertView>(parameters, alertEventsTarget_, alertCallbackMethod_, alertUpdateMethod_, "Prefabs/UI/AlertViews/UILevelUpAlertView", false, false, null);		
    }

    protected override void Present()
	{
		if(onAlertViewWillAppear != null)
		{
			onAlertViewWillAppear(this);
		}
	
		UIMultiAlphaTween multitween =  gameObject.GetComponentInChildren<UIMultiAlphaTween>();
		if (multitween != null)
		{
			multitween.ResetToBeginning();
			multitween.enabled = false;
		}

		isDisappearAnimationPlaying = false;
		isAppearAnimationPlaying = true;
		
		// A zero-length alpha tween sampled at its end makes the level label fully transparent at
		// once. The same tween object is reused later to fade the label in.
		TweenAlpha levelTweenAlpha = UITweener.Begin<TweenAlpha>(levelUILabel.cachedGameObject, 0);
		levelTweenAlpha.delay = 0;
		levelTweenAlpha.to = 0;
		levelTweenAlpha.Sample(1, false);
		
		NGUITools.SetActive(skullTransform.gameObject, false);
		NGUITools.SetActive(titleLabel.gameObject, false);
		NGUITools.SetActive(chainTransform.gameObject, false);
		// The title, skull, chain, content and grid start hidden, and each stage reactivates its
		// own part. The ribbon stays active, but its first tween starts it at alpha 0.
		NGUITools.SetActive(contentGroupTransform.gameObject, false);
		NGUITools.SetActive(rewardsUIGridExt.gameObject, false);
	
		if (weaponsAnimationData != null && weaponsAnimationData.Length > 0)
		{
			for (int i = 0; i< weaponsAnimationData.Length; i++) 
			{
				WeaponAnimationData weaponAnimationData = weaponsAnimationData [i];
				if (weaponAnimationData != null && weaponAnimationData.weaponTransform)
				{
					NGUITools.SetActive(weaponAnimationData.weaponTransform.gameObject, false);
				}
			}
		}
		
		// Stage one: the red ribbon fades from 0 to 1 over 0.333 s.
		UIMultiAlphaTween redRibbonTween = UITweener.Begin<UIMultiAlphaTween>(redRibbonTransform.gameObject, 0.333f);
		redRibbonTween.delay = 0;
		redRibbonTween.from = 0;
		redRibbonTween.to = 1;
		redRibbonTween.method = UITweener.Method.EaseIn;
		redRibbonTween.style = UITweener.Style.Once;
		
		// After the ribbon fades in, the skull, the weapons and the title all start together.
		EventDelegate.Callback redRibbonTweenEnd = delegate()
		{
			NGUITools.SetActive(skullTransform.gameObject, true);
			
			TweenPosition skullMoveTween = UITweener.Begin<TweenPosition>(skullTransform.gameObject, 0.4f);
			skullMoveTween.delay = 0;
			skullMoveTween.from = skullDefaultPosition;
			skullMoveTween.to = Vector3.zero;
			skullMoveTween.method = UITweener.Method.EaseIn;
			skullMoveTween.style = UITweener.Style.Once;
			skullMoveTween.Sample(0, false);
			
			if (weaponsAnimationData != null && weaponsAnimationData.Length > 0)
			{
				for (int i = 0; i< weaponsAnimationData.Length; i++) 
				{
					WeaponAnimationData weaponAnimationData = weaponsAnimationData [i];
					if (weaponAnimationData != null && weaponAnimationData.weaponTransform)
					{
						NGUITools.SetActive(weaponAnimationData.weaponTransform.gameObject, true);
						
						TweenPosition weaponMoveTween = UITweener.Begin<TweenPosition>(weaponAnimationData.weaponTransform.gameObject, 0.666f);
						// Even-index weapons wait 0.033 s and odd ones 0.166 s. Indices 0, 1 and 2
						// start at 0.033, 0.166 and 0.033, so neighbouring weapons land out of
						// step.
						weaponMoveTween.delay = i% 2 == 0 ? 0.033f: 0.166f;
						weaponMoveTween.from = weaponAnimationData.defaultWeaponPosition;
						weaponMoveTween.to = Vector3.zero;
						weaponMoveTween.method = UITweener.Method.BounceIn;
						weaponMoveTween.style = UITweener.Style.Once;
						weaponMoveTween.Sample(0, false);
					}
				}
			}
			
			NGUITools.SetActive(titleLabel.gameObject, true);
			
			// The title fades in over 0.2 s while scaling up from zero over 0.333 s. Only the
			// scale tween's end triggers the next stage.
			TweenAlpha titleTween = UITweener.Begin<TweenAlpha>(titleLabel.cachedGameObject, 0.2f);
			titleTween.delay = 0;
			titleTween.from = 0;
			titleTween.to = 1;
			titleTween.method = UITweener.Method.EaseIn;
			titleTween.style = UITweener.Style.Once;
			titleTween.Sample(0, false);
			
			TweenScale titleScaleTween = UITweener.Begin<TweenScale>(titleLabel.cachedGameObject, 0.333f);
			titleScaleTween.delay = 0;
			titleScaleTween.from = Vector3.zero;
            titleScaleTween.to = Vector3.one;
			titleScaleTween.method = UITweener.Method.BounceIn;
			titleScaleTween.style = UITweener.Style.Once;
			
			EventDelegate.Callback titleScaleTweenEnd = delegate()
			{
				NGUITools.SetActive(chainTransform.gameObject, true);
				
				// The chain slides in over 0.333 s, and its end starts the level number.
				TweenPosition chainMoveTween = UITweener.Begin<TweenPosition>(chainTransform.gameObject, 0.333f);
				chainMoveTween.delay = 0;
				chainMoveTween.from = chainDefaultPosition;
				chainMoveTween.to = Vector3.zero;
				chainMoveTween.method = UITweener.Method.EaseIn;
				chainMoveTween.style = UITweener.Style.Once;
				
				EventDelegate.Callback chainMoveTweenEnd = delegate()
				{
					levelTweenAlpha.delay = levelTweenAlpha.delay;
					levelTweenAlpha.to = 1;
					// The fade reuses levelTweenAlpha from the top of Present, now aimed at full
					// opacity and played forward.
					levelTweenAlpha.PlayForward();
					
					TweenPosition levelPositionTween = UITweener.Begin<TweenPosition>(levelUILabel.cachedGameObject, 0.333f);
					// The position and scale tweens take the fade's delay (0 here), so all three
					// start together.
					levelPositionTween.delay = levelTweenAlpha.delay;
					levelPositionTween.from = levelDefaultPosition;
					levelPositionTween.to = Vector3.zero;
					levelPositionTween.method = UITweener.Method.Linear;
					levelPositionTween.style = UITweener.Style.Once;
					levelPositionTween.Sample(0, false);
					
					TweenScale levelScaleTween = UITweener.Begin<TweenScale>(levelUILabel.cachedGameObject, 0.333f);
					levelScaleTween.delay = levelTweenAlpha.delay;
					// The level number shrinks from five times its size to normal over 0.333 s
					// while moving into place. The scale tween's end starts the content group.
					levelScaleTween.from = Vector3.one * 5;
                    levelScaleTween.to = Vector3.one;
					levelScaleTween.method = UITweener.Method.Linear;
					levelScaleTween.style = UITweener.Style.Once;
					
					EventDelegate.Callback levelScaleTweenEnd = delegate()
					{
						NGUITools.SetActive(contentGroupTransform.gameObject, true);

                        // The content group bounces from contentDefaultPosition to zero over 0.666
                        // s.
                        TweenPosition contentGroupMoveTween = UITweener.Begin<TweenPosition>(contentGroupTransform.gameObject, 0.666f);
                        contentGroupMoveTween.delay = 0;
                        contentGroupMoveTween.from = contentDefaultPosition;
                        contentGroupMoveTween.to = Vector3.zero;
                        contentGroupMoveTween.method = UITweener.Method.BounceIn;
                        contentGroupMoveTween.style = UITweener.Style.Once;
						
						EventDelegate.Callback contentGroupMoveTweenEnd = delegate()
						{
							NGUITools.SetActive(rewardsUIGridExt.gameObject, true);
                            // The scroll view is reset after the grid is reactivated, so the
                            // rewards start at the beginning.
                            rewardsUIScrollView.ResetPosition();

							OnAppear();

							float itemAnimationDelay = 0.333f;
							float initialDelay = 0;

                            for (int i = 0; i < levelUpRewardsCellsUIControllers.Count; i++) 
							{
                                LevelUpRewardCellUIController cell = levelUpRewardsCellsUIControllers[i];
                                if (cell)
                                {
                                    // Every cell receives the same delays, 0.333 and 0.
                                    cell.ShowAppearanceAnimation(itemAnimationDelay, initialDelay);
                                }
							}
							
							float delay = 0.1f;
							
							// Unity's Invoke calls the button component's Show method by name
							// after 0.333 + 0 + 0.1 = 0.433 s.
							confirmationButton.Invoke("Show", itemAnimationDelay + initialDelay + delay);
						};
						EventDelegate contentGroupMoveTweenEndDelegate = new EventDelegate(contentGroupMoveTweenEnd);
						// oneShot drops the callback after it fires once, so a replayed tween does
						// not restart the stages that follow.
						contentGroupMoveTweenEndDelegate.oneShot = true;
						contentGroupMoveTween.SetOnFinished(contentGroupMoveTweenEndDelegate);
                        contentGroupMoveTween.Sample(0, false);
					};
					EventDelegate levelScaleTweenEndDelegate = new EventDelegate(levelScaleTweenEnd);
					levelScaleTweenEndDelegate.oneShot = true;
					levelScaleTween.SetOnFinished(levelScaleTweenEndDelegate);
					
					levelScaleTween.Sample(0, false);
				};
				EventDelegate chainMoveTweenEndDelegate = new EventDelegate(chainMoveTweenEnd);
				chainMoveTweenEndDelegate.oneShot = true;
				chainMoveTween.SetOnFinished(chainMoveTweenEndDelegate);
				
				chainMoveTween.Sample(0, false);
			};
			EventDelegate titleScaleTweenEndDelegate = new EventDelegate(titleScaleTweenEnd);
			titleScaleTweenEndDelegate.oneShot = true;
			titleScaleTween.SetOnFinished(titleScaleTweenEndDelegate);
			
			titleScaleTween.Sample(0, false);
		};
		EventDelegate redRibbonTweenEndDelegate = new EventDelegate(redRibbonTweenEnd);
		redRibbonTweenEndDelegate.oneShot = true;
		redRibbonTween.SetOnFinished(redRibbonTweenEndDelegate);
		
		// Sample(0) applies the ribbon's starting alpha of 0 right away.
		redRibbonTween.Sample(0, false);

		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_alertShow);
    }

	/// <summary>
	/// Both overrides are empty, so the base class's repositioning does not run for this layout.
	/// </summary>
	protected override void Reposition()
	{
	}
	
	protected override void RepositionOfButtons()
	{
	}
}
