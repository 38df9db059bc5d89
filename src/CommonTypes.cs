/*
 * Holds small shared types: a serializable value paired with translate, rotate and scale vectors,
 * a callback that takes a TimeEvent, fixed tutorial trigger-zone indexes, and aim-type and
 * control-state enums.
 */
using System;
using UnityEngine;

[Serializable]
public struct TRSTableScaleValue
{
	public float value;
	public Vector3 translate;
	public Vector3 rotate;
	public Vector3 scale;
}

public delegate void TimeEventSchedulerDelegate(TimeEvent sender);

//Indexes of tutorial trigger zones
public static class TutorTrigerZonesIndexes
{
	/// <summary>
	/// The indexes run from 1 to 10 in order, and none of them is zero.
	/// </summary>
	public const int TutorTriggerZoneGoToShoot = 1;
	public const int TutorTriggerZoneShoot = 2;
	public const int TutorTriggerZoneGoToAbility1 = 3;
	public const int TutorTriggerZoneAbility1 = 4;
	public const int TutorTriggerZoneAbility1_2 = 5;
	public const int TutorTriggerZoneGoToAbility2 = 6;
	public const int TutorTriggerZoneAbility2 = 7;
	public const int TutorTriggerZoneGoToAbility3 = 8;
	public const int TutorTriggerZoneAbility3 = 9;
	public const int TutorTriggerZoneGoToEvac = 10;
}

public enum UIGameControllAimType
{
	undefined = 0,
	line = 1,
	sector = 2,
	circle = 3,
}

public enum UIGameControllState
{
	undefined = 0,
	moved = 1,
}
