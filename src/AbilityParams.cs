using System;

/// <summary>
/// An ability's timing and reach from the catalogue: the cast, the delay of its animation and of a
/// thrown one's detonation (in milliseconds), how far it is aimed and how far its effect reaches.
/// </summary>
[Serializable]
public class AbilityParams
{
	public int castDuration;
	public int animDelay;
	public int detonationDelay;
	public float distance;
	public float radius;

	public float CastDurationSeconds
	{
		get { return castDuration * 0.001f; }
	}

	public float AnimDelaySeconds
	{
		get { return animDelay * 0.001f; }
	}

	public float DetonationDelaySeconds
	{
		get { return detonationDelay * 0.001f; }
	}
}
