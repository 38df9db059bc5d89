/// <summary>
/// Kinds of map object; the name picks the object's prefab folder.
/// </summary>
public enum EObjectType
{
	Undefined = 0,
	Characters = 1,
	Obstacles = 2,
	Terrain = 3,
	Shell = 4,
	weapon = 5,
	eOTPickupSpawner = 6,
	UI = 7,
	UI_transform = 8,
}
