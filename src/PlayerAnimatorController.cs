using UnityEngine;

/// <summary>
/// A player model's animations: walking and running (a blend by direction), idle, damage, death and
/// the corpse (the ragdoll takes over, with the impulse of the last hit), invulnerability and hiding,
/// and sparks where a melee weapon hits.
/// </summary>
public class PlayerAnimatorController : CachedMonoBehaviour
{
	[SerializeField]
	protected Animator animator;

	public RagdollController ragdoll;

	[SerializeField]
	protected ParticleSystem sparks;

	public void PlayLocomotion(float x, float y)
	{
		animator.SetFloatSafe("LocomotionX", x);
		animator.SetFloatSafe("LocomotionY", y);
	}

	public void PlayWalk(float speedFactor)
	{
		animator.SetFloatSafe("WalkSpeed", speedFactor);
		animator.SetBoolSafe("Walk", true);
	}

	public void PlayIdle()
	{
		animator.SetBoolSafe("Walk", false);
		PlayLocomotion(0f, 0f);
	}

	public void SetDamaged(bool damaged)
	{
		animator.SetBoolSafe("Damaged", damaged);
	}

	public void SetInvulnerable(bool invulnerable)
	{
		animator.SetBoolSafe("Invulnerable", invulnerable);
	}

	public void SetDisguised(bool disguised)
	{
		animator.SetBoolSafe("Disguised", disguised);
	}

	public void ThrowSparks(int layer, Vector3 position, Vector3 direction)
	{
		sparks.gameObject.layer = layer;
		sparks.transform.position = position;
		sparks.transform.rotation = Quaternion.LookRotation(direction);
		sparks.Emit(10);
	}

	public void PlayDead()
	{
		animator.SetTriggerSafe("Dead");
		PlayCorpse();
	}

	/// <summary>
	/// The body falls as a ragdoll, with the impulse the last hit left for it.
	/// </summary>
	public void PlayCorpse()
	{
		animator.enabled = false;
		if (ragdoll != null)
		{
			ragdoll.EnableRagdoll();
			ragdoll.CheckPotentialImpulse();
		}
	}

	public void ApplyImpulseForRagdoll(Vector3 impulse)
	{
		if (ragdoll != null)
		{
			ragdoll.ApplyImpulse(impulse);
		}
	}

	public void ForceApplyImpulseForRagdoll(Vector3 impulse)
	{
		if (ragdoll != null)
		{
			ragdoll.ForceApplyImpulse(impulse);
		}
	}

	public void ApplyPotentialImpulseForRagdoll(Vector3 impulse, float timePeriod)
	{
		if (ragdoll != null)
		{
			ragdoll.SetPotentialImpulse(impulse, timePeriod);
		}
	}
}
