using UnityEngine;

/// <summary>
/// Coroutine helpers for behaviours.
/// </summary>
public static class MonoBehaviourExtensions
{
	// Stops the coroutine if there is one.
	public static void StopCoroutineSafely(this MonoBehaviour behaviour, Coroutine coroutine)
	{
		if (behaviour != null && coroutine != null)
		{
			behaviour.StopCoroutine(coroutine);
		}
	}
}
