/*
 * Runs the turret ability with the same flow as the trap ability. The local path calls the base
 * handling, plays the cast animation and, for a live owning player, sends the cooldown-start
 * message and the block release. It then bumps the shot counter, recentres the aim and hides the
 * reload widget until a cast-length timer restores it. Afterwards it clears current-action effects
 * and the shooting flag, while the remote path only plays the cast animation.
 */
using SyvaNix;
using SyvaNix.Common;

public class TurretAbilityController : AbilityController
{
    public TurretAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData)
        : base(data, visualData) { }
    
    protected override string ActivateAbilitySFX => ResourcesStrings.sfx_TurretActivate;

    public override void UseLocalAbility(AbilityClickData clickData)
    {
        base.UseLocalAbility(clickData);

        PlayerAnimatorController.PlayCastAbility(orderId);

        if (playerController.IsMe && playerController.IsAlive)
        {
            MessageSystem.SendValueMessage(new OnCooldownStartMessage { abilityId = data.id });

            // The block message is sent only for abilities marked as blocking, and it always
            // carries isBlock false.
            if(data.isBlock)
                MessageSystem.SendValueMessage(new OnBlockMessage { isBlock = false, ability = (EAbility)data.id});

            if(GameLogic.Instance && GameLogic.Instance.InputControllsManager && GameLogic.Instance.InputControllsManager.InputControllsController && playerController.IsMe)
            {
                GameLogic.Instance.InputControllsManager.InputControllsController.countShootsPerTime++;
                GameLogic.Instance.InputControllsManager.InputControllsController.ResetAimPosition();
                WeaponReloadUIWidget.Instance.Hide(true);

                // Cancelling the pending reset first means a recast restarts the timer and its
                // widget callback.
                if (resetShootingCoroutine != null)
                {
                    playerController.StopCoroutine(resetShootingCoroutine);
                }
                // The widget is shown again only if this player is still the local one when the
                // callback runs.
                EventDelegate showHideCrosshairDelegate = new EventDelegate(() => { 
                if (playerController.IsMe) WeaponReloadUIWidget.Instance.Show(true); });
                // The wait equals the cast time plus the perk modifier scaled by 0.001: a 1.2 s
                // cast with a modifier of -200 gives 1.0 s.
                resetShootingCoroutine = playerController.StartCoroutine(ResetShootingCoroutine(data.abilityParams.CastDurationSeconds + PerksSlotsData.CalculatePerkAbilityModify(Data.HeroType, Data.name, "CAST_DURATION") * 0.001f, true, true, showHideCrosshairDelegate, true));
            }
        }

        HideEffectCurrentUserActions();

        // Resets the shooting flag so firing does not carry on after the ability.
        if (GameLogic.Instance && GameLogic.Instance.lastIsShooting)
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
