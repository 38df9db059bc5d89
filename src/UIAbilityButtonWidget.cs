/*
 * Drives an ability button through noactive, active, cooldown and locked views, based on the local
 * player's energy, boost and isKing flag. Setup picks the starting view, runs the lock check and
 * subscribes to energy-change messages, which OnDestroy unsubscribes. OnPlayerEnergyChanged
 * switches or animates the energy fill and records the last energy in prevEnergyAmount. Update
 * polls each frame while in game, reading prevEnergyAmount and the boost flag to change views and
 * refresh the cooldown fill, then rechecks the lock. The noactive, active and cooldown Show
 * methods each first hide all groups through HideUnstableElements, so only one group is visible.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;

public class UIAbilityButtonWidget : CachedMonoBehaviour
{
	[SerializeField]
	protected List<UITweener> activeStateTweeners = new List<UITweener>();

	[SerializeField]
	protected Transform noactiveGroupTransform;

	[SerializeField]
	protected UISprite energyNoanimationUISprite;

	[SerializeField]
	protected UISprite energyAnimationUISprite;

	[SerializeField]
	protected UISprite abilityIconNoactiveUISprite;

	[SerializeField]
	protected Transform activeGroupTransform;

	[SerializeField]
	protected UIButtonExt abilityIconActiveUIButtonExt;

	[SerializeField]
	protected UISprite abilityIconActiveUISprite;

	[SerializeField]
	protected Transform cooldownGroupTransform;

	[SerializeField]
	protected UISprite cooldownActiveUISprite;

	[SerializeField]
	protected Transform lockGroupTransform;

	[SerializeField]
	protected Transform lockNoacitionTransform;

	[SerializeField]
	protected Transform lockAcitionTransform;

	[SerializeField]
	protected Transform lockCooldownTransform;

	[SerializeField]
	protected Vector3 lockActiveButtonPressPosition = Vector3.zero;

	/// <summary>
	/// Which view is showing; locked freezes the others until NeedLockWidget turns false and Update
	/// picks a view again.
	/// </summary>
	private EAbilityWidgetState currentAbilityWidgetState;

	/// <summary>
	/// Last known energy of the local player, set in Setup and by each energy message; only exactly
	/// 1 counts as full.
	/// </summary>
	private float prevEnergyAmount;

	protected EAbilityWidgetState CurrentAbilityWidgetState
	{
		get
		{
			return currentAbilityWidgetState;
		}
		set
		{
			currentAbilityWidgetState = value;
		}
	}

	/// <summary>
	/// Locks when there is no local player controller, or when that player has isKing set.
	/// </summary>
	private bool NeedLockWidget
	{
		get
		{
			if (!GameLogic.Instance.CachedUserPlayerController)
			{
				return true;
			}
			return GameLogic.Instance.CachedUserPlayerController.isKing;
		}
	}

	/// <summary>
	/// True when the last energy is exactly 1; otherwise true only while a controller exists and
	/// its ability is boosted.
	/// </summary>
	private bool IsActiveState
	{
		get
		{
			if (prevEnergyAmount != 1f)
			{
				if (GameLogic.Instance && GameLogic.Instance.CachedUserPlayerController)
				{
					return GameLogic.Instance.CachedUserPlayerController.IsAbilityBoosted;
				}
				return false;
			}
			return true;
		}
	}

	public void Setup(EAbilityType abilityType)
	{
		// With no controller the energy falls back to 0, so the widget starts in the noactive
		// view.
		float energyAmount = (prevEnergyAmount = (GameLogic.Instance.CachedUserPlayerController ? GameLogic.Instance.CachedUserPlayerController.energyPoints : 0f));
		if (energyAmount < 1f)
		{
			ShowNoActiveState(energyAmount);
		}
		else if (GameLogic.Instance.CachedUserPlayerController && GameLogic.Instance.CachedUserPlayerController.IsAbilityBoosted)
		{
			ShowCooldownState();
		}
		else
		{
			ShowActiveState();
		}
		CheckLockGroup();
		// Subscribed only after the starting view is set; OnDestroy detaches the same handler.
		MessageSystem.AttachListener<OnPlayerEnergyChangedMessage>(OnPlayerEnergyChanged);
	}

	private void OnDestroy()
	{
		MessageSystem.DetachListener<OnPlayerEnergyChangedMessage>(OnPlayerEnergyChanged);
	}

	private void ShowNoActiveState(float energyAmount, bool animate = false)
	{
		CurrentAbilityWidgetState = EAbilityWidgetState.noactive;
		HideUnstableElements();
		NGUITools.SetActive(noactiveGroupTransform.gameObject, true);
		// The static sprite snaps to the new energy, while the animated sprite either tweens over
		// 0.4 seconds or snaps as well.
		energyNoanimationUISprite.fillAmount = energyAmount;
		if (animate)
		{
			TweenFill tweenFill = UITweener.Begin<TweenFill>(energyAnimationUISprite.cachedGameObject, 0.4f);
			tweenFill.delay = 0f;
			tweenFill.from = tweenFill.value;
			tweenFill.to = energyAmount;
			tweenFill.method = UITweener.Method.EaseIn;
			tweenFill.style = UITweener.Style.Once;
		}
		else
		{
			// Destroying the tween component returned by Begin stops any running fill tween before
			// the fill is set directly.
			Object.Destroy(UITweener.Begin<TweenFill>(energyAnimationUISprite.cachedGameObject, 0.4f));
			energyAnimationUISprite.fillAmount = energyAmount;
		}
	}

	private void UpdateNoActiveState(float energyAmount)
	{
		// Used while energy stays below 1: the static fill jumps and the animated fill catches up
		// over 0.4 seconds.
		energyNoanimationUISprite.fillAmount = energyAmount;
		TweenFill tweenFill = UITweener.Begin<TweenFill>(energyAnimationUISprite.cachedGameObject, 0.4f);
		tweenFill.delay = 0f;
		tweenFill.from = tweenFill.value;
		tweenFill.to = energyAmount;
		tweenFill.method = UITweener.Method.EaseIn;
		tweenFill.style = UITweener.Style.Once;
	}

	private void ShowActiveState()
	{
		CurrentAbilityWidgetState = EAbilityWidgetState.active;
		HideUnstableElements();
		NGUITools.SetActive(activeGroupTransform.gameObject, true);
		abilityIconActiveUIButtonExt.isEnabled = true;
		// The active animations start only when no lock is about to apply.
		if (activeStateTweeners != null && activeStateTweeners.Count > 0 && !NeedLockWidget)
		{
			ActivateActiveAnimation();
		}
	}

	private void ActivateActiveAnimation()
	{
		for (int i = 0; i < activeStateTweeners.Count; i++)
		{
			activeStateTweeners[i].enabled = true;
			activeStateTweeners[i].PlayForward();
		}
	}

	private void DeactivateActiveAnimation()
	{
		for (int i = 0; i < activeStateTweeners.Count; i++)
		{
			activeStateTweeners[i].enabled = false;
			// Each tween type is reset to a neutral look: unit scale, zero rotation or zero alpha,
			// so the locked view shows no leftover animation frame.
			if (activeStateTweeners[i] is TweenScale)
			{
				activeStateTweeners[i].transform.localScale = Vector3.one;
				continue;
			}
			if (activeStateTweeners[i] is UI360RotationTween)
			{
				activeStateTweeners[i].transform.localEulerAngles = Vector3.zero;
				continue;
			}
			if (activeStateTweeners[i] is TweenAlpha)
			{
				UIWidget widget = activeStateTweeners[i].GetComponent<UIWidget>();
				if (widget)
				{
					widget.alpha = 0f;
				}
			}
		}
	}

	private void ShowCooldownState()
	{
		CurrentAbilityWidgetState = EAbilityWidgetState.cooldown;
		HideUnstableElements();
		NGUITools.SetActive(cooldownGroupTransform.gameObject, true);
		// The fill is the remaining share of the boost countdown, so a progress of 0.25 gives
		// 0.75; with no controller it is 0.
		cooldownActiveUISprite.fillAmount = (GameLogic.Instance.CachedUserPlayerController ? (1f - GameLogic.Instance.CachedUserPlayerController.BoostCountdownProgress) : 0f);
	}

	private void ShowLockGroup()
	{
		// Shows the lock overlay that matches the view at lock time; afterwards the state becomes
		// locked, so CheckLockGroup does not call this again while the lock holds.
		DeactivateActiveAnimation();
		if (lockGroupTransform)
		{
			NGUITools.SetActive(lockGroupTransform.gameObject, true);
			NGUITools.SetActive(lockAcitionTransform.gameObject, false);
			NGUITools.SetActive(lockNoacitionTransform.gameObject, false);
			NGUITools.SetActive(lockCooldownTransform.gameObject, false);
			switch (CurrentAbilityWidgetState)
			{
			case EAbilityWidgetState.noactive:
				NGUITools.SetActive(lockNoacitionTransform.gameObject, true);
				break;
			case EAbilityWidgetState.active:
				NGUITools.SetActive(lockAcitionTransform.gameObject, true);
				abilityIconActiveUIButtonExt.isEnabled = false;
				abilityIconActiveUISprite.cachedTransform.localPosition = lockActiveButtonPressPosition;
				break;
			case EAbilityWidgetState.cooldown:
				NGUITools.SetActive(lockCooldownTransform.gameObject, true);
				break;
			}
		}
		// Set even when no lock group exists, so Update leaves the view alone while the lock
		// holds.
		CurrentAbilityWidgetState = EAbilityWidgetState.locked;
	}

	private void HideLockGroup()
	{
		if (lockGroupTransform)
		{
			NGUITools.SetActive(lockGroupTransform.gameObject, false);
		}
	}

	private void UpdateCooldownState()
	{
		cooldownActiveUISprite.fillAmount = (GameLogic.Instance.CachedUserPlayerController ? (1f - GameLogic.Instance.CachedUserPlayerController.BoostCountdownProgress) : 0f);
	}

	private void HideUnstableElements()
	{
		NGUITools.SetActive(noactiveGroupTransform.gameObject, false);
		NGUITools.SetActive(activeGroupTransform.gameObject, false);
		NGUITools.SetActive(cooldownGroupTransform.gameObject, false);
		if (lockGroupTransform)
		{
			NGUITools.SetActive(lockGroupTransform.gameObject, false);
		}
		// Both fills are zeroed here; ShowNoActiveState sets them again right after this call.
		energyAnimationUISprite.fillAmount = 0f;
		energyNoanimationUISprite.fillAmount = 0f;
	}

	private void OnPlayerEnergyChanged(OnPlayerEnergyChangedMessage message)
	{
		// Messages for any other controller are ignored.
		if (GameLogic.Instance.CachedUserPlayerController && message.controller == GameLogic.Instance.CachedUserPlayerController)
		{
			if (message.energyAmount < 1f)
			{
				// A drop from full re-enters the noactive view with animation; further changes
				// below 1 only update the fill.
				if (prevEnergyAmount == 1f)
				{
					ShowNoActiveState(message.energyAmount, true);
				}
				else
				{
					UpdateNoActiveState(message.energyAmount);
				}
			}
			else
			{
				// Energy of 1 or more reshows the active view on every such message.
				ShowActiveState();
			}
			// Stored after the view change, so the full check above compares with the previous
			// energy.
			prevEnergyAmount = message.energyAmount;
		}
	}

	public void OnAbilityButtonClicked()
	{
		GameObjectSingletone<AbilitiesData>.Instance.UseAbility();
	}

	private void Update()
	{
		// Outside the InGame state nothing is updated.
		if (GameLogic.Instance.State != EGameLogicState.InGame)
		{
			return;
		}
		// Once NeedLockWidget turns false, the state is still locked, so each branch below sees a
		// mismatch and reshows the proper view.
		if (CurrentAbilityWidgetState == EAbilityWidgetState.locked && NeedLockWidget)
		{
			return;
		}
		if (IsActiveState)
		{
			if (GameLogic.Instance.CachedUserPlayerController && GameLogic.Instance.CachedUserPlayerController.IsAbilityBoosted)
			{
				if (CurrentAbilityWidgetState != EAbilityWidgetState.cooldown)
				{
					ShowCooldownState();
				}
				else
				{
					UpdateCooldownState();
				}
			}
			else if (CurrentAbilityWidgetState != EAbilityWidgetState.active)
			{
				ShowActiveState();
			}
		}
		else if (prevEnergyAmount < 1f)
		{
			if (CurrentAbilityWidgetState != EAbilityWidgetState.noactive)
			{
				ShowNoActiveState(prevEnergyAmount, true);
			}
		}
		else if (CurrentAbilityWidgetState != EAbilityWidgetState.active)
		{
			ShowActiveState();
		}
		CheckLockGroup();
	}

	private void CheckLockGroup()
	{
		// Locking runs only on entering the lock; unlocking only hides the overlay and leaves view
		// correction to Update.
		if (NeedLockWidget)
		{
			if (CurrentAbilityWidgetState != EAbilityWidgetState.locked)
			{
				ShowLockGroup();
			}
		}
		else
		{
			HideLockGroup();
		}
	}
}
