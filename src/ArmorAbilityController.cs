/*
 * Tracks whether its player's armor effect is active by listening to effect broadcasts, which it
 * subscribes to in the constructor. On the switch from inactive to active it plays the cast
 * animation once. For an alive local player it also starts the cooldown and, for blocking
 * abilities, sends the unblock.
 */
using SyvaNix.Common;

public class ArmorAbilityController : AbilityController
{
	private bool showEffect;

	public ArmorAbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData) : base(data, visualData)
	{
		MessageSystem.AttachListener<OnEffectsChangedMessage>(OnEffectsChanged);
	}

	protected override string ActivateAbilitySFX
	{
		get { return ResourcesStrings.sfx_ArmorActivated; }
	}

	public bool ShowEffect
	{
		get { return this.showEffect; }
	}

	/// <summary>
	/// The handler detaches itself at the first effects message after its player is gone, as the
	/// attached handler keeps the object from being collected.
	/// </summary>
	~ArmorAbilityController()
	{
		MessageSystem.DetachListener<OnEffectsChangedMessage>(OnEffectsChanged);
	}

	private void OnEffectsChanged(OnEffectsChangedMessage message)
	{
		if (!this.playerController)
		{
			MessageSystem.DetachListener<OnEffectsChangedMessage>(OnEffectsChanged);
			return;
		}

		if (this.playerController && message.goid == this.playerController.GoId)
		{
			// Reads this ability's field from the packed effects mask using the layout set in
			// effectBitMask; a value of 1 means active.
			if (this.effectBitMask.UnpackVariable(message.effectsMask) == 1)
			{
				// Acts only on the change to active, so repeated active messages neither replay
				// the animation nor restart the cooldown.
				if (!this.ShowEffect)
				{
					this.showEffect = true;
					this.PlayerAnimatorController.PlayCastAbility(this.orderId);

					if (playerController.IsMe && playerController.IsAlive)
					{
						MessageSystem.SendValueMessage(new OnCooldownStartMessage
						{
							abilityId = this.data.id
						});

						if (this.data.isBlock)
							MessageSystem.SendValueMessage(new OnBlockMessage
							{
								isBlock = false,
								ability = (EAbility)this.data.id

							});
					}
				}
			}
			else if (this.ShowEffect)
			{
				this.showEffect = false;
			}
		}
	}
}
