using UnityEngine;

/// <summary>
/// A trigger zone of the map, from the server's trigger zones update (tzu): its index, kind, place
/// on the map and whether it is on.
/// </summary>
public class TriggerZoneData
{
	public int index;
	public bool enabled;
	public ETriggerZoneType type;
	public Vector2 position;
}
