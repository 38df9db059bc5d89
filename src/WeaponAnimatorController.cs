using UnityEngine;

/// <summary>
/// A weapon model's animations and sounds: idle, a shot, a reload.
/// </summary>
public class WeaponAnimatorController : CachedMonoBehaviour
{
	[SerializeField]
	protected Animator animator;

	[SerializeField]
	protected AudioSource reloadAudioSource;

	public void PlayIdle()
	{
		animator.SetTriggerSafe("Idle");
	}

	public void PlayShoot()
	{
		animator.SetTriggerSafe("Shoot");
	}

	public void PlayReloadSFX()
	{
		reloadAudioSource.Play();
	}
}
