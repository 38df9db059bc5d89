/// <summary>
/// The ratings: the daily and weekly tournaments and the all-time table; none is unset.
/// </summary>
public enum ERatingType
{
	none = 0,
	daily = 1,
	weekly = 2,
	global = 3,
}
