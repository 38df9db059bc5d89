using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a behaviour, on one object kept across scene loads.
/// </summary>
public class CoroutineExecuter : MonoBehaviour
{
	private static CoroutineExecuter instance;

	private static CoroutineExecuter Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject executer = new GameObject(typeof(CoroutineExecuter).Name);
				DontDestroyOnLoad(executer);
				instance = executer.AddComponent<CoroutineExecuter>();
			}

			return instance;
		}
	}

	public static Coroutine Execute(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	public static void Stop(Coroutine coroutine)
	{
		if (coroutine != null && instance != null)
		{
			instance.StopCoroutine(coroutine);
		}
	}

	public static void Stop(ref Coroutine coroutine)
	{
		Stop(coroutine);
		coroutine = null;
	}

	/// <summary>
	/// Calls the action after the delay, unless its owner has been destroyed by then.
	/// </summary>
	public static Coroutine Perform(Action action, GameObject owner, float delay)
	{
		return Execute(PerformCoroutine(action, owner, delay));
	}

	private static IEnumerator PerformCoroutine(Action action, GameObject owner, float delay)
	{
		bool hasOwner = owner != null;
		yield return new WaitForSeconds(delay);

		if (!hasOwner || owner != null)
		{
			action.SafeInvoke();
		}
	}
}
