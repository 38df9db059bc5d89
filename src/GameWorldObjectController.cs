using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;

/// <summary>
/// Base of the match's world objects: its game object id on the server (GoId), the server's static
/// data it was made from (staticMapDataId), its map export data, updates from the server's MMO item
/// variables or data object, its way out of the world (it shrinks away over a time after a delay and
/// is destroyed), and the hiding obstacles it enters and leaves. While it is on, MonobehaviourManager
/// runs UpdateObject each frame.
/// </summary>
public class GameWorldObjectController : CachedMonoBehaviour, IUpdated, IMonobehaviour
{
	[HideInInspector]
	public int staticMapDataId = -1;

	private BaseExportData exportData;

	public int GoId { get; set; }

	/// <summary>
	/// The static data the object was made from, when the client made it.
	/// </summary>
	public BaseSFSMapObjectStaticData StaticData { get; set; }

	public BaseExportData ExportData
	{
		get
		{
			if (exportData == null)
			{
				exportData = GetComponent<BaseExportData>();
			}

			return exportData;
		}
	}

	protected virtual void OnEnable()
	{
		if (MonobehaviourManager.Instance)
		{
			MonobehaviourManager.Instance.RegisterUpdateObject(this);
		}
	}

	protected virtual void OnDisable()
	{
		if (MonobehaviourManager.Instance)
		{
			MonobehaviourManager.Instance.UnregisterUpdateObject(this);
		}
	}

	public virtual void UpdateObject()
	{
	}

	public virtual void UpdateWithMMOItemVariables(List<IMMOItemVariable> dataVariables, List<string> changedVariables)
	{
	}

	public virtual void UpdateWithSFSObject(SFSObject sfsData)
	{
	}

	/// <summary>
	/// Runs onFinished once the object may leave the world.
	/// </summary>
	public virtual void PrepareForRemoveFromWorld(EventDelegate onFinished)
	{
		if (onFinished != null)
		{
			onFinished.Execute();
		}
	}

	/// <summary>
	/// One of the object's colliders entered a hiding obstacle.
	/// </summary>
	public virtual void OnDisguisingEnter(DisguisingObstacleController obstacle, Collider gameWorldObjectCollider)
	{
	}

	public virtual void OnDisguisingExit(DisguisingObstacleController obstacle, Collider gameWorldObjectCollider)
	{
	}

	public void DisappearFromWorld(float delay, float disappearAnimationDuration)
	{
		StartCoroutine(DisappearFromWorldCoroutine(delay, disappearAnimationDuration));
	}

	/// <summary>
	/// Waits the delay, shrinks the object to nothing over the animation's duration, then destroys it.
	/// </summary>
	protected virtual IEnumerator DisappearFromWorldCoroutine(float delay, float disappearAnimationDuration)
	{
		yield return new WaitForSeconds(delay);

		Vector3 scale = CachedTransform.localScale;
		for (float time = 0f; time < disappearAnimationDuration; time += Time.deltaTime)
		{
			CachedTransform.localScale = scale * (1f - time / disappearAnimationDuration);
			yield return null;
		}

		Destroy(CachedGameObject);
	}
}
