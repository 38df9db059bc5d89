/*
 * Runs the tremors ability, which plays the use animation instead of the cast animation. The local
 * owner announces the cooldown and block release, then holds off shooting for both the cast time
 * and the animation delay. Unlike the trap and turret paths, the local path leaves the reload
 * widget visible and passes no callback. The cleanup of current-action effects and of the shooting
 * flag happens only on the remote path.
 */
using SyvaNix;
using SyvaNix.Common;

public class TremorsAbilityController : AbilityController
{
    public TremorsAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData)
        : base(data, visualData) { }
    
    protected override string ActivateAbilitySFX => ResourcesStrings.sfx_TremorsActivate;

    public override void UseLocalAbility(AbilityClickData clickData)
    {
        base.UseLocalAbility(clickData);

        PlayerAnimatorController.PlayUseAbility(orderId);

        if (playerController.IsMe && playerController.IsAlive)
        {
            MessageSystem.SendValueMessage(new OnCooldownStartMessage { abilityId = data.id });

            if(data.isBlock)
                MessageSystem.SendValueMessage(new OnBlockMessage { isBlock = false, ability = (EAbility)data.id});

            // Unlike the sibling controllers, this guard does not re-check IsMe and does not hide
            // the reload widget.
            if (GameLogic.Instance && GameLogic.Instance.InputControllsManager && GameLogic.Instance.InputControllsManager.InputControllsController)
            {
                GameLogic.Instance.InputControllsManager.InputControllsController.countShootsPerTime++;
                GameLogic.Instance.InputControllsManager.InputControllsController.ResetAimPosition();

                // Stops the earlier reset so only one timer is pending.
                if (resetShootingCoroutine != null)
                {
                    playerController.StopCoroutine(resetShootingCoroutine);
                }

                // Four parts are summed, with each perk modifier scaled by 0.001: a 0.5 s cast
                // with a modifier of 100, plus a 0.3 s delay with a modifier of 0, gives 0.9 s.
                resetShootingCoroutine = playerController.StartCoroutine(ResetShootingCoroutine(data.abilityParams.CastDurationSeconds + PerksSlotsData.CalculatePerkAbilityModify(Data.HeroType, Data.name, "CAST_DURATION") * 0.001f + data.abilityParams.AnimDelaySeconds + PerksSlotsData.CalculatePerkAbilityModify(Data.HeroType, Data.name, "ANIMATION_DELAY") * 0.001f, true, true, null, true));
            }
        }
    }

    public override void UseRemoteAbility(OnPlayerUsedAbilityMessage message)
    {
        base.UseRemoteAbility(message);

        PlayerAnimatorController.PlayUseAbility(orderId);

        // On this controller the effect cleanup and shooting-flag reset run here rather than in
        // the local path.
        HideEffectCurrentUserActions();

        if (GameLogic.Instance && GameLogic.Instance.lastIsShooting)
        {
            GameLogic.Instance.lastIsShooting = false;
        }
    }
}
