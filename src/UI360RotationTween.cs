using UnityEngine;

/// <summary>
/// Turns the object by moving its Euler angles from one set to another, so a turn of 360 degrees
/// or more is kept whole.
/// </summary>
public class UI360RotationTween : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localEulerAngles = Vector3.LerpUnclamped(from, to, factor);
	}
}
