using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the game's screens and UI parts: DoOnEnable and DoOnDisable run as the object is
/// switched on and off, and UpdateObject runs each frame through MonobehaviourManager while it is
/// on (or from Update when the scene has no manager). mRoot, mCamera and camHeight are the NGUI
/// root, camera and screen height it is shown under.
/// </summary>
public class UIManager : CachedMonoBehaviour, IUpdated, IMonobehaviour
{
	protected UIRoot mRoot;

	[System.NonSerialized]
	public Camera mCamera;

	protected float camHeight
	{
		get { return mRoot != null ? mRoot.activeHeight : Screen.height; }
	}

	protected override void Awake()
	{
		base.Awake();
		mRoot = NGUITools.FindInParents<UIRoot>(CachedGameObject);
		mCamera = GetComponentInParent<Camera>() ?? Camera.main;
	}

	protected virtual void OnEnable()
	{
		if (MonobehaviourManager.Instance)
		{
			MonobehaviourManager.Instance.RegisterUpdateObject(this);
		}

		DoOnEnable();
	}

	protected virtual void OnDisable()
	{
		if (MonobehaviourManager.Instance)
		{
			MonobehaviourManager.Instance.UnregisterUpdateObject(this);
		}

		DoOnDisable();
	}

	protected void Update()
	{
		if (!MonobehaviourManager.Instance)
		{
			UpdateObject();
		}
	}

	protected virtual void DoOnEnable()
	{
	}

	protected virtual void DoOnDisable()
	{
	}

	public virtual void UpdateObject()
	{
	}

	/// <summary>
	/// Leaves exactly count children under the parent and returns them in order: more are copies of
	/// the first child, extra ones are destroyed. At a count of 0 the first child stays, hidden, as
	/// the template of the next call. A parent without children gets none.
	/// </summary>
	public static List<GameObject> CloneChildrens(Transform parent, int count)
	{
		List<GameObject> children = new List<GameObject>();
		if (parent == null || parent.childCount == 0)
		{
			return children;
		}

		Transform template = parent.GetChild(0);
		template.gameObject.SetActive(count > 0);
		for (int i = parent.childCount; i < count; i++)
		{
			Transform clone = Instantiate(template, parent, false);
			clone.name = template.name;
		}

		for (int i = parent.childCount - 1; i >= Mathf.Max(count, 1); i--)
		{
			Transform extra = parent.GetChild(i);
			extra.SetParent(null, false);
			Destroy(extra.gameObject);
		}

		if (count <= 0)
		{
			return children;
		}

		foreach (Transform child in parent)
		{
			children.Add(child.gameObject);
		}

		return children;
	}
}
