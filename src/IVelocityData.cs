using UnityEngine;

/// <summary>
/// A snapshot's object's velocity, when it has one: on the map's plane, and in the world (x, 0, y).
/// </summary>
public interface IVelocityData
{
	bool HasVelocityData { get; }
	Vector2 V2Velocity { get; }
	Vector3 V3Velocity { get; }
}
