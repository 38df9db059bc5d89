using UnityEngine;

/// <summary>
/// The automatic aim's search for an opponent.
/// </summary>
public static class TargetSearch
{
	/// <summary>
	/// Finds the opponent for the player (playerTransform, in the map's objects' group) to aim at:
	/// a living player of another team within the reach of the player's weapon (with
	/// skipDisguised, none hidden in a bush). The opponent aimed at now (aimTarget) stays while it
	/// is within radiusNeutralZone of the point aimed at (aimMapPosition); else the one that costs
	/// least wins: its turn from the player's facing, in half turns, weighs radiusAnglePriority,
	/// its distance, as a share of the reach, radiusDistancePriority. aimTarget becomes the one
	/// found (null for none); the result is where it stands in the world, or the player when
	/// there is none.
	/// </summary>
	public static Vector3 SearchOpponentPosition(Transform playerTransform, Vector2 aimMapPosition, float radiusAnglePriority, float radiusDistancePriority, float radiusNeutralZone, ref PlayerController aimTarget, bool skipDisguised)
	{
		HumanPlayerController player = playerTransform.GetComponent<HumanPlayerController>();
		float reach = player.CurrentWeaponController ? player.CurrentWeaponController.MaxDistanceWithOffset : 0f;
		Vector3 facing = playerTransform.localRotation * Vector3.forward;
		PlayerController found = null;
		float leastCost = float.MaxValue;
		foreach (GameWorldObjectController worldObject in GameLogic.Instance.worldController.MMOItemGameWorldObjects.Values)
		{
			PlayerController opponent = worldObject as PlayerController;
			if (opponent == null || opponent == player || opponent.isDead || opponent.isEvacuated || (skipDisguised && opponent.isDisguised)
				|| GameLogic.Instance.UsersManager.IsTeammate(opponent.userId, player.userId))
			{
				continue;
			}

			Vector2 opponentPosition = new Vector2(opponent.CachedTransform.localPosition.x, opponent.CachedTransform.localPosition.z);
			Vector2 toOpponent = opponentPosition - player.MapPosition;
			if (toOpponent.magnitude > reach)
			{
				continue;
			}

			float cost = opponent == aimTarget && Vector2.Distance(opponentPosition, aimMapPosition) <= radiusNeutralZone
				? -1f
				: Vector2.Angle(new Vector2(facing.x, facing.z), toOpponent) / 180f * radiusAnglePriority + toOpponent.magnitude / reach * radiusDistancePriority;
			if (cost < leastCost)
			{
				leastCost = cost;
				found = opponent;
			}
		}

		aimTarget = found;
		return found != null ? found.CachedTransform.position : playerTransform.position;
	}
}
