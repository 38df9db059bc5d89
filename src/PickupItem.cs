using System;

/// <summary>
/// What a pickup gives: its kind.
/// </summary>
[Serializable]
public class PickupItem
{
	public EPickupType pickupType;
}
