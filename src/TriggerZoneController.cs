using UnityEngine;

/// <summary>
/// A trigger zone of the map, from the server's trigger zones update (tzu): of its kind, where the
/// server puts it, there while it is on.
/// </summary>
public class TriggerZoneController : CachedMonoBehaviour
{
	public ETriggerZoneType TriggerZoneType { get; private set; }

	public void UpdateTriggerZone(TriggerZoneData data)
	{
		TriggerZoneType = data.type;
		CachedTransform.localPosition = new Vector3(data.position.x, 0f, data.position.y);
		CachedGameObject.SetActive(data.enabled);
	}
}
