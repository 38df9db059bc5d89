/// <summary>
/// Kinds of pickup on the map.
/// </summary>
public enum EPickupType
{
	eHealAidKit = 0,
}
