/// <summary>
/// The stage the training match is at.
/// </summary>
public enum ETrainingState
{
	IN_GAME_MOTION_AIMING = 0,
	AIMING = 1,
	AIM = 2,
}
