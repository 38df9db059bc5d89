using System;

/// <summary>
/// The on-screen pointer prefab for a kind of trigger zone.
/// </summary>
[Serializable]
public class TriggerZonePointerData
{
	public ETriggerZoneType triggerZoneType;
	public UIPointer triggerZonesPointerPrefab;
}
