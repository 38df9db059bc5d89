using UnityEngine;

/// <summary>
/// Where a snapshot's object is: on the map's plane, and in the world (x, 0, y).
/// </summary>
public interface IPosition
{
	Vector2 V2Position { get; }
	Vector3 V3Position { get; }
}
