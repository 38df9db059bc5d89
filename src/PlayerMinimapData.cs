using UnityEngine;

/// <summary>
/// A player on the minimap, from the server's minimap data (mmd): its MMO item, user, position,
/// velocity and angle on the map.
/// </summary>
public class PlayerMinimapData
{
	public int mmoId;
	public int userId;
	public Vector2 position;
	public Vector2 velocity;
	public float angle;
}
