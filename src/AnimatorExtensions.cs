using UnityEngine;

/// <summary>
/// Animator parameters set only when the animator is there and running; otherwise nothing happens.
/// </summary>
public static class AnimatorExtensions
{
	private static bool CanAnimate(Animator animator)
	{
		return animator != null && animator.isActiveAndEnabled && animator.runtimeAnimatorController != null;
	}

	public static void SetTriggerSafe(this Animator animator, string name)
	{
		if (CanAnimate(animator))
		{
			animator.SetTrigger(name);
		}
	}

	public static void SetBoolSafe(this Animator animator, string name, bool value)
	{
		if (CanAnimate(animator))
		{
			animator.SetBool(name, value);
		}
	}

	public static void SetFloatSafe(this Animator animator, string name, float value)
	{
		if (CanAnimate(animator))
		{
			animator.SetFloat(name, value);
		}
	}
}
