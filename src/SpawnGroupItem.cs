using System;

/// <summary>
/// One entry of a spawner's group: the map object to spawn and how many of it.
/// </summary>
[Serializable]
public class SpawnGroupItem
{
	public BaseExportData item;
	public int count;
}
