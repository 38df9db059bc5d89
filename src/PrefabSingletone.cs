using UnityEngine;

/// <summary>
/// The one object of type T, made from its prefab in Resources on first use and kept across scene
/// loads.
/// </summary>
public class PrefabSingletone<T> : MonoBehaviour where T : Component
{
	private static T instance;

	public static T GetInstance(string prefabPath)
	{
		if (instance == null)
		{
			GameObject prefab = Resources.Load<GameObject>(prefabPath);
			GameObject singletone = prefab != null ? Instantiate(prefab) : new GameObject(typeof(T).Name);
			DontDestroyOnLoad(singletone);
			instance = singletone.GetComponent<T>() ?? singletone.AddComponent<T>();
		}

		return instance;
	}
}
