using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An obstacle that hides the world objects inside it (a bush): each collider that enters or leaves its
/// trigger is handed to its object. It is discovered while the local player is inside: then those who
/// come in are seen. When it changes state, those already inside are handed over again.
/// </summary>
public class DisguisingObstacleController : GameWorldObjectController
{
	private readonly HashSet<Collider> localPlayerColliders = new HashSet<Collider>();
	private readonly HashSet<Collider> otherColliders = new HashSet<Collider>();

	public bool IsDiscovered
	{
		get { return localPlayerColliders.Count > 0; }
	}

	private void OnTriggerEnter(Collider other)
	{
		GameWorldObjectController worldObject = other.GetComponentInParent<GameWorldObjectController>();
		if (worldObject != null)
		{
			worldObject.OnDisguisingEnter(this, other);
		}
		// The local player hides in it too; from now on it sees the others in it.
		PlayerController player = worldObject as PlayerController;
		if (player != null && player.isMe)
		{
			bool changes = !IsDiscovered;
			if (changes) HandOthersOver(false);
			localPlayerColliders.Add(other);
			if (changes) HandOthersOver(true);
		}
		else
		{
			otherColliders.Add(other);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		bool changes = localPlayerColliders.Count == 1 && localPlayerColliders.Contains(other);
		otherColliders.Remove(other);
		if (changes) HandOthersOver(false);
		localPlayerColliders.Remove(other);
		if (changes) HandOthersOver(true);
		GameWorldObjectController worldObject = other.GetComponentInParent<GameWorldObjectController>();
		if (worldObject != null)
		{
			worldObject.OnDisguisingExit(this, other);
		}
	}

	/// <summary>
	/// When the state changes, each other collider inside leaves under the old state and enters under the
	/// new one, so that its object files and looks up its contact under the same state.
	/// </summary>
	private void HandOthersOver(bool enter)
	{
		otherColliders.RemoveWhere(c => c == null);
		foreach (Collider collider in otherColliders)
		{
			GameWorldObjectController worldObject = collider.GetComponentInParent<GameWorldObjectController>();
			if (worldObject == null)
			{
				continue;
			}
			if (enter)
			{
				worldObject.OnDisguisingEnter(this, collider);
			}
			else
			{
				worldObject.OnDisguisingExit(this, collider);
			}
		}
	}
}
