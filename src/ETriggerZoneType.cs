/// <summary>
/// Kinds of trigger zone of the map; each has its own on-screen pointer.
/// </summary>
public enum ETriggerZoneType
{
	Undefined = 0,
	Tutorial = 1,
	Evacuation = 2,
}
