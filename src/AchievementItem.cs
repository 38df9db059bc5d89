using System;

/// <summary>
/// An achievement from the catalogue; sortingOrder places it on the achievements screen.
/// </summary>
[Serializable]
public class AchievementItem
{
	public int id = -1;
	public int sortingOrder;
}
