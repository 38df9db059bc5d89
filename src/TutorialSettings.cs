using System;

/// <summary>
/// The control tutorials' settings, sent with the account's tutorials: the prefab of the
/// obstacles the training round has the player destroy, how long a hint stays after its lesson
/// is done (seconds), and how the twin sticks' aim hint counts a lesson: an aim held for
/// delayRemoveAimingTutorial seconds is an attempt, aimingAttempts of them complete it; once
/// hidden, discretePressingAimingCount short taps (each under pressingTime seconds, no further
/// apart than discretePressResetTime) bring it back.
/// </summary>
[Serializable]
public class TutorialSettings
{
	public int destroyableObstaclePrefabId;
	public float delayRemoveMovementTutorial;
	public float delayRemoveAimingTutorial;
	public int aimingAttempts;
	public float pressingTime;
	public float discretePressResetTime;
	public int discretePressingAimingCount;
}
