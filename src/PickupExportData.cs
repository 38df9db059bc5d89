/// <summary>
/// A pickup of the map: the item it gives.
/// </summary>
public class PickupExportData : BaseExportData
{
	public PickupItem pickupItem = new PickupItem();
}
