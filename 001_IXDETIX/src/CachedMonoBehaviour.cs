using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
    private Transform cachedTransform = null;
	/// <summary>
	/// Hides MonoBehaviour.transform; looks up the Transform once, then reuses it.
	/// </summary>
	public new Transform transform
	{
		get
		{
			if (cachedTransform == null)
				cachedTransform = GetComponent<Transform>();

			return cachedTransform;
		}
	}

}
