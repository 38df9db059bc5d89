using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the registered objects' updates from one Update and one LateUpdate of the scene's manager.
/// Instance is the scene's manager, or null when the scene has none.
/// </summary>
public class MonobehaviourManager : MonoBehaviour
{
	private static MonobehaviourManager instance;

	private readonly List<IUpdated> updatedObjects = new List<IUpdated>();
	private readonly List<ILateUpdated> lateUpdatedObjects = new List<ILateUpdated>();

	public static MonobehaviourManager Instance
	{
		get
		{
			if (instance == null)
			{
				// A destroyed manager stays until the next scene has one, for the objects that unregister while
				// the scene is torn down after it.
				instance = FindObjectOfType<MonobehaviourManager>() ?? instance;
			}

			return instance;
		}
	}

	public void RegisterUpdateObject(IUpdated updatedObject)
	{
		if (!updatedObjects.Contains(updatedObject))
		{
			updatedObjects.Add(updatedObject);
		}
	}

	public void UnregisterUpdateObject(IUpdated updatedObject)
	{
		updatedObjects.Remove(updatedObject);
	}

	public void RegisterLateUpdateObject(ILateUpdated lateUpdatedObject)
	{
		if (!lateUpdatedObjects.Contains(lateUpdatedObject))
		{
			lateUpdatedObjects.Add(lateUpdatedObject);
		}
	}

	public void UnregisterLateUpdateObject(ILateUpdated lateUpdatedObject)
	{
		lateUpdatedObjects.Remove(lateUpdatedObject);
	}

	// A destroyed object, or one that is not active and enabled, is skipped.
	private static bool IsRunning(object registered)
	{
		if (registered is Object unityObject && unityObject == null)
		{
			return false;
		}

		IMonobehaviour behaviour = registered as IMonobehaviour;
		return behaviour == null || behaviour.isActiveAndEnabled;
	}

	private void Update()
	{
		foreach (IUpdated updatedObject in updatedObjects.ToArray())
		{
			if (IsRunning(updatedObject))
			{
				updatedObject.UpdateObject();
			}
		}
	}

	private void LateUpdate()
	{
		foreach (ILateUpdated lateUpdatedObject in lateUpdatedObjects.ToArray())
		{
			if (IsRunning(lateUpdatedObject))
			{
				lateUpdatedObject.LateUpdateObject();
			}
		}
	}
}
