/// <summary>
/// The round's state on the game server (chst): waiting for its start, running, or over.
/// </summary>
public enum ESFSRoundState
{
	Waiting = 0,
	Started = 1,
	Finished = 2,
}
