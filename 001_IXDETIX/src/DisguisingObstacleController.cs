using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An obstacle that hides the world objects inside it (a bush): each collider that enters or leaves its
/// trigger is handed to its object. It is discovered while the local player is inside: then those who
/// come in are seen.
/// </summary>
public class DisguisingObstacleController : GameWorldObjectController
{
	private readonly HashSet<Collider> localPlayerColliders = new HashSet<Collider>();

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
			localPlayerColliders.Add(other);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		localPlayerColliders.Remove(other);
		GameWorldObjectController worldObject = other.GetComponentInParent<GameWorldObjectController>();
		if (worldObject != null)
		{
			worldObject.OnDisguisingExit(this, other);
		}
	}
}
