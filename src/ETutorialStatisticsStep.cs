/// <summary>
/// The control tutorials' steps as the statistics count them: the kill lesson begun and the
/// movement lesson done, under the numbers the twin sticks' tutorial sends for its shooting and
/// movement lessons.
/// </summary>
public enum ETutorialStatisticsStep
{
	ETS_TUTORIAL_KILL_ZOMBIES_START = 2,
	ETS_TUTORIAL_MOVEMENT_END = 4,
}
