/// <summary>
/// Where a tutorial hint stands against the point it marks.
/// </summary>
public enum EPivot
{
	Center = 0,
	Bottom = 1,
	CENTER = 2,
	BOTTOM = 3,
}
