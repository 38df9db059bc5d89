/// <summary>
/// Where a tutorial stands, under the names of two versions: NEW, Started, Finished and
/// ETS_NONE, IN_PROGRESS, COMPLETE (not begun, begun, done). A tutorial keeps the names its state
/// came with (TutorialData); the server names them by these names.
/// </summary>
public enum ETutorialState
{
	NEW = 0,
	Started = 1,
	Finished = 2,
	ETS_NONE = 3,
	IN_PROGRESS = 4,
	COMPLETE = 5,
}
