/*
 * Base behaviour shared by player abilities: it holds the ability's data and visual data, and the
 * owning player set by Initialize. It also provides timed helpers that block and then unblock
 * shooting or moving. Initialize must run before any helper that touches the player, because those
 * helpers dereference playerController without a null check. ResetShootingCoroutine sets the block
 * flags and, for the local player, broadcasts an OnBlockMessage. After the delay it reverses both,
 * waits one more frame, resets the aim position and finally runs the optional callback.
 */
using System.Collections;

using UnityEngine;

public class AbilityController
{
	private HumanAnimatorController playerAnimatorController;
	protected HumanPlayerController playerController;

	protected AbilityDataItem data;
	protected AbilityVisualDataScriptableObject visualData;

	public Extensions.BitMaskPacker effectBitMask;
	public Extensions.BitMaskPacker castBitMask;

	public bool hasTarget;
	public Vector2 TargetPosition;
	public int orderId;
	public Timer cooldown;

	protected Coroutine resetShootingCoroutine;

	public AbilityController(AbilityDataItem data, AbilityVisualDataScriptableObject visualData)
	{
		this.data = data;
		this.visualData = visualData;
	}

	protected HumanAnimatorController PlayerAnimatorController
	{
		get
		{
			// Unity's null check also treats a destroyed animator as missing, so the child search
			// is repeated until one is found. Before Initialize this returns null.
			if (!this.playerAnimatorController && this.playerController)
			{
				this.playerAnimatorController = this.playerController.GetComponentInChildren<HumanAnimatorController>();
			}

			return this.playerAnimatorController;
		}
	}

	public AbilityDataItem Data
	{
		get { return data; }
	}

	public int AbilityId
	{
		get { return data.id; }
	}

	protected virtual string ActivateAbilitySFX
	{
		// Empty unless a subclass supplies a clip, so the base UseLocalAbility passes an empty
		// name to PlaySfx2dClip.
		get { return string.Empty; }
	}

	public void Initialize(HumanPlayerController playerController)
	{
		this.playerController = playerController;
		this.hasTarget = false;
	}

	public virtual void UseLocalAbility(AbilityClickData clickData)
	{
		AudioManager.PlaySfx2dClip(this.ActivateAbilitySFX, 0f, -1f);
	}

	public virtual void UpdateAbility() { }

	public virtual void UseRemoteAbility(OnPlayerUsedAbilityMessage message) { }

	/// <summary>
	/// Blocking flags are cleared for every player, but messages go out only for the local one.
	/// With unblockAbility false the flags are still cleared, but the unblock message is left for
	/// other code to send.
	/// </summary>
	protected IEnumerator ResetShootingCoroutine(float delay, bool blockAim = true, bool blockMove = false, EventDelegate onFinished = null, bool unblockAbility = true)
	{
		if (blockAim)
			this.playerController.AbilitiesController.IsBlockShooting = true;

		if (blockMove)
			this.playerController.AbilitiesController.IsBlockMoving = true;

		if (this.playerController.IsMe)
			SyvaNix.Common.MessageSystem.SendValueMessage(new OnBlockMessage
			{
				isBlock = true,
				ability = (EAbility)data.id
			});

		yield return new WaitForSeconds(delay);

		if (this.playerController.IsMe && unblockAbility)
			SyvaNix.Common.MessageSystem.SendValueMessage(new OnBlockMessage
			{
				isBlock = false,
				ability = (EAbility)data.id

			});

		if (blockAim)
			this.playerController.AbilitiesController.IsBlockShooting = false;

		if (blockMove)
			this.playerController.AbilitiesController.IsBlockMoving = false;

		// Waiting one frame after clearing the flags means the aim reset happens on the frame
		// after shooting is unblocked.
		yield return null;

		GameLogic.Instance.InputControllsManager.InputControllsController.ResetAimPosition();

		if (onFinished != null)
			onFinished.Execute();
	}

	protected void HideEffectCurrentUserActions()
	{
		// Counts a shot and resets aim only for the local player, and only when the whole
		// GameLogic input chain exists.
		if (this.playerController.IsMe && GameLogic.Instance && GameLogic.Instance.InputControllsManager && GameLogic.Instance.InputControllsManager.InputControllsController)
		{
			GameLogic.Instance.InputControllsManager.InputControllsController.countShootsPerTime++;
			GameLogic.Instance.InputControllsManager.InputControllsController.ResetAimPosition();
			GameLogic.Instance.lastIsShooting = true;
		}
	}

	/// <summary>
	/// Clears only the shooting flag after the delay; it sends no block messages and leaves moving
	/// untouched.
	/// </summary>
	protected IEnumerator UnclockShotCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		playerController.AbilitiesController.IsBlockShooting = false;
	}
}
