/*
 * Runs the base ability handling for a drone cast and then reports it to the rest of the game
 * through messages. A cast by the living local player broadcasts that the cooldown has started,
 * and sends an unblock message when the ability is flagged as blocking. A use by another player
 * only adds the cast animation.
 */
using SyvaNix.Common;
using UnityEngine;

public class MedDronesAbilityController : AbilityController
{
    public MedDronesAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData) : base(data, visualData) { }

    protected override string ActivateAbilitySFX => ResourcesStrings.sfx_DronesActivated;

    public override void UseLocalAbility(AbilityClickData clickData)
    {
        base.UseLocalAbility(clickData);
        // Remote copies and dead players skip these messages, so only the owning client starts the
        // cooldown.
        if (playerController.IsMe && playerController.IsAlive)
        {
            MessageSystem.SendValueMessage<OnCooldownStartMessage>(new OnCooldownStartMessage() { abilityId = Data.id });
            if (Data.isBlock)
                MessageSystem.SendValueMessage<OnBlockMessage>(new OnBlockMessage() { isBlock = false, ability = (EAbility)Data.id });
        }
    }

    public override void UseRemoteAbility(OnPlayerUsedAbilityMessage message)
    {
        base.UseRemoteAbility(message);

        // Runs after the base handling for abilities used by other players.
        PlayerAnimatorController.PlayCastAbility(orderId);
    }
}
