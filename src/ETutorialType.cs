/// <summary>
/// The tutorials and tutorial steps; the server names them by these names.
/// </summary>
public enum ETutorialType
{
	MOVING = 0,
	AIM = 1,
	NickNameInput = 2,
	Gameplay = 3,
	StartBoost = 4,
	MOVIING = 5,
	SHOOTING = 6,
	ETT_MOVEMENT = 7,
	ETT_KILL_ZOMBIES = 8,
	ChestOpen = 9,
	ShowPresent = 10,
}
