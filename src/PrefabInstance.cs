using UnityEngine;

/// <summary>
/// Holds one instance of a prefab from Resources as its child. Setting PrefabPath replaces the
/// instance at once, so instanceGameObject is ready when the setter returns; a path with no prefab
/// leaves no instance.
/// </summary>
public class PrefabInstance : CachedMonoBehaviour
{
	[SerializeField]
	private string prefabPath = string.Empty;

	// Serialized, so a copy of this object holds its own copy of the instance.
	[HideInInspector]
	public GameObject instanceGameObject;

	public string PrefabPath
	{
		get { return prefabPath; }
		set
		{
			if (prefabPath == value && instanceGameObject != null)
			{
				return;
			}

			prefabPath = value;
			if (instanceGameObject != null)
			{
				Destroy(instanceGameObject);
				instanceGameObject = null;
			}

			GameObject prefab = string.IsNullOrEmpty(prefabPath) ? null : Resources.Load<GameObject>(prefabPath);
			if (prefab != null)
			{
				instanceGameObject = Instantiate(prefab, CachedTransform);
				instanceGameObject.SetActive(true);
				instanceGameObject.SetLayerRecursively(CachedGameObject.layer);
			}
		}
	}
}
