using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of instances for each prefab address (its Resources path).
/// </summary>
public class AddressableGameObjectsPool<T> where T : Component
{
	private readonly Dictionary<string, GameObjectsPool<T>> pools = new Dictionary<string, GameObjectsPool<T>>();

	private GameObjectsPool<T> PoolFor(string address)
	{
		GameObjectsPool<T> pool;
		if (!pools.TryGetValue(address, out pool))
		{
			pool = new GameObjectsPool<T>();
			pools[address] = pool;
		}

		return pool;
	}

	public T Pop(string address, GameObject prefab)
	{
		return PoolFor(address).Pop(prefab);
	}

	/// <summary>
	/// With deactivate false the instance stays as it is and is only kept for reuse.
	/// </summary>
	public void Push(string address, T instance, bool stackingInstance, bool deactivate)
	{
		bool wasActive = instance != null && instance.gameObject.activeSelf;
		PoolFor(address).Push(instance, stackingInstance);
		if (!deactivate && instance != null)
		{
			instance.gameObject.SetActive(wasActive);
		}
	}
}
