using SyvaNix.Common;

/// <summary>
/// An ability that fires a shot: its cast with the shot's sound, for the local player and for a
/// remote one; the local living player's cooldown starts and its aim is reset, as after a shot of
/// its weapon.
/// </summary>
public class BaseShotAbilityController : AbilityController
{
	public BaseShotAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData) : base(data, visualData) { }

	protected virtual string ShootChuckAbilitySFX
	{
		get { return string.Empty; }
	}

	public override void UseLocalAbility(AbilityClickData clickData)
	{
		base.UseLocalAbility(clickData);

		PlayerAnimatorController.PlayCastAbility(orderId);
		AudioManager.PlaySfx2dClip(ShootChuckAbilitySFX, 0f, -1f);
		if (playerController.IsMe && playerController.IsAlive)
		{
			MessageSystem.SendValueMessage(new OnCooldownStartMessage { abilityId = data.id });
		}
		HideEffectCurrentUserActions();
	}

	public override void UseRemoteAbility(OnPlayerUsedAbilityMessage message)
	{
		base.UseRemoteAbility(message);

		PlayerAnimatorController.PlayCastAbility(orderId);
		AudioManager.PlaySfx2dClip(ShootChuckAbilitySFX, 0f, -1f);
	}
}
