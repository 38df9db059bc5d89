using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances of a prefab kept for reuse. Pop hands out a pushed instance, or a new one; either way
/// it comes out active or not as the prefab is. Push switches an instance off for later; a stacked
/// instance is also moved under the pool's holder object.
/// </summary>
public class GameObjectsPool<T> where T : Component
{
	private readonly List<T> instances = new List<T>();
	private Transform holder;

	public T Pop(GameObject prefab)
	{
		return Pop<T>(prefab);
	}

	public TInstance Pop<TInstance>(GameObject prefab) where TInstance : T
	{
		// Instances destroyed with their scene are dropped.
		instances.RemoveAll(pooled => pooled == null);

		T instance = instances.Find(pooled => pooled is TInstance);
		if (instance != null)
		{
			instances.Remove(instance);
			instance.transform.SetParent(null, false);
			instance.gameObject.SetActive(prefab.activeSelf);
			return (TInstance)instance;
		}

		return Object.Instantiate(prefab).GetComponent<TInstance>();
	}

	public void Push(T instance, bool stackingInstance = true)
	{
		if (instance == null || instances.Contains(instance))
		{
			return;
		}

		instance.gameObject.SetActive(false);
		if (stackingInstance)
		{
			instance.transform.SetParent(Holder, false);
		}

		instances.Add(instance);
	}

	private Transform Holder
	{
		get
		{
			if (holder == null)
			{
				holder = new GameObject(typeof(T).Name + "Pool").transform;
			}

			return holder;
		}
	}
}
