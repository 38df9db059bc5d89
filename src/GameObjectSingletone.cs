using UnityEngine;

/// <summary>
/// The one object of type T: the scene's, or a new one kept across scene loads.
/// </summary>
public class GameObjectSingletone<T> : MonoBehaviour where T : Component
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					GameObject singletone = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(singletone);
					instance = singletone.AddComponent<T>();
				}
			}

			return instance;
		}
	}
}
