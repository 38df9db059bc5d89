/// <summary>
/// A spawner of pickups on the map: the pickups (PickupExportData) of its groups.
/// </summary>
public class PickupSpawnerExportData : BaseSpawnerExportData
{
}
