using System;

/// <summary>
/// Parts of the round's result that the end-game screen shows.
/// </summary>
[Flags]
public enum UIShowFlags
{
	LeaderBoard = 1,
}
