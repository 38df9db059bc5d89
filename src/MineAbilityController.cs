/*
 * Handles placing a mine. A local cast plays the cast animation. For the living local player it
 * also starts the cooldown, sends an unblock message when needed, and records an analytics event.
 * It then holds shooting for the cast duration, hiding the reload widget until a coroutine's
 * callback shows it again. A remote use only plays the animation.
 */
using System.Collections.Generic;
using SyvaNix.Common;
using UnityEngine;


public class MineAbilityController : AbilityController
{
	public MineAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData) : base(data, visualData)
	{
	}

	protected override string ActivateAbilitySFX => ResourcesStrings.sfx_MineActivated;

	public override void UseLocalAbility(AbilityClickData clickData)
	{
		base.UseLocalAbility(clickData);

		PlayerAnimatorController.PlayCastAbility(orderId);
		if (playerController.IsMe && playerController.IsAlive)
		{
			MessageSystem.SendValueMessage<OnCooldownStartMessage>(new OnCooldownStartMessage() { abilityId = Data.id });
			if (Data.isBlock)
				MessageSystem.SendValueMessage<OnBlockMessage>(new OnBlockMessage() { isBlock = false, ability = (EAbility)Data.id });

			StatisticsManager.Instance.TrackEvent("CJ_MINE_LAID", null, StatisticFlags.DEVTODEV);

			// Each link of the singleton chain is checked before use, so a missing manager or
			// controller skips the shooting lock entirely.
			if (GameLogic.Instance && GameLogic.Instance.InputControllsManager &&
				GameLogic.Instance.InputControllsManager.InputControllsController && playerController.IsMe)
			{
				GameLogic.Instance.InputControllsManager.InputControllsController.countShootsPerTime++;
				GameLogic.Instance.InputControllsManager.InputControllsController.ResetAimPosition();
				WeaponReloadUIWidget.Instance.Hide(true);
				// Stopping the earlier timer lets a second cast restart the wait, instead of the
				// first timer re-showing the widget too early.
				if (resetShootingCoroutine != null)
					playerController.StopCoroutine(resetShootingCoroutine);

				// Shows the reload widget again when the wait ends, but only if this controller
				// still belongs to the local player.
				var callback = new EventDelegate(() =>
				{
					if (playerController.IsMe)
						WeaponReloadUIWidget.Instance.Show(true);
				});
				// The perk modifier is scaled by 0.001 before it is added to the seconds. For
				// example, 1.5 plus a modifier of 500 gives a 2.0 second wait.
				resetShootingCoroutine = playerController.StartCoroutine(ResetShootingCoroutine(Data.abilityParams.CastDurationSeconds + 
					PerksSlotsData.CalculatePerkAbilityModify(Data.HeroType, Data.name, "CAST_DURATION") * 0.001f, true, true, callback, true));
			}
		}

		HideEffectCurrentUserActions();

        // This runs on every local cast, whatever the owner or alive state.
        if (GameLogic.Instance != null && GameLogic.Instance.lastIsShooting)
        {
            GameLogic.Instance.lastIsShooting = false;
        }
    }

	public override void UseRemoteAbility(OnPlayerUsedAbilityMessage message)
	{
		base.UseRemoteAbility(message);

		PlayerAnimatorController.PlayCastAbility(orderId);
	}
}
