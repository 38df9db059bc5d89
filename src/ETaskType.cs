/// <summary>
/// What a mission asks, as the game server's task "type" number sends it. Kill zombies, evacuate
/// and destroy objects carry the numbers of the tasks that TasksManager names; find a new weapon,
/// whose text never changes, is the zero type that a completed row leaves as it is. SHOT and KILL
/// are the control tutorials' tasks.
/// </summary>
public enum ETaskType
{
	FindNewWeapon = 0,
	KillZombies = 1,
	EvacuateFromTunnel = 2,
	KillPlayers = 3,
	SHOT = 4,
	DestroyObjects = 5,
	KILL = 6,
}
