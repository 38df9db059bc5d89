using UnityEngine;

/// <summary>
/// A press of an ability's button: where its handle was let go, from the button's centre as a
/// share of its cast area's radius (none for a tap, which aims ahead of the player).
/// </summary>
public class AbilityClickData
{
	public Vector2 position;
}
