/*
 * Base component that looks up its Transform, Collider and Animator once on first access and
 * reuses the stored references afterwards.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
    protected Transform cachedTransform = null;
    private GameObject cachedGameObject = null;
    private Collider cachedCollider = null;
    private Animator cachedAnimator = null;
	/// <summary>
	/// Hides MonoBehaviour.transform; looks up the Transform once, then reuses it.
	/// </summary>
	public new Transform transform
	{
		get
		{
			// Unity's overloaded null check also treats a destroyed component as null, which
			// triggers a fresh lookup.
			if (cachedTransform == null)
				cachedTransform = GetComponent<Transform>();

			return cachedTransform;
		}
	}

	public Transform CachedTransform
	{
		get { return transform; }
	}

	public GameObject CachedGameObject
	{
		get
		{
			if (cachedGameObject == null)
				cachedGameObject = gameObject;

			return cachedGameObject;
		}
	}

	public RectTransform CachedRectTransform
	{
		// Null when the Transform is not a RectTransform.
		get { return transform as RectTransform; }
	}

	public Collider CachedCollider
	{
		get
		{
			// A missing Collider stays null, so every access repeats the lookup.
			if (cachedCollider == null)
				cachedCollider = GetComponent<Collider>();

			return cachedCollider;
		}
	}

	public Animator CachedAnimator
	{
		get
		{
			if (cachedAnimator == null)
				cachedAnimator = GetComponent<Animator>();

			return cachedAnimator;
		}
	}

	protected virtual void Awake()
	{
	}
}
