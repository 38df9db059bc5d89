using UnityEngine;

/// <summary>
/// Helpers of the match's geometry on the map's plane.
/// </summary>
public static class MathExtensions
{
	/// <summary>
	/// Where a shot from the shooter at the shot's speed meets a target that keeps its velocity: the
	/// target's position after the time of the first meeting, or its position now when none comes.
	/// </summary>
	public static Vector2 FirstOrderIntercept(Vector2 shooterPosition, Vector2 shooterVelocity, float shotSpeed, Vector2 targetPosition, Vector2 targetVelocity)
	{
		Vector2 relativeVelocity = targetVelocity - shooterVelocity;
		Vector2 offset = targetPosition - shooterPosition;
		float a = relativeVelocity.sqrMagnitude - shotSpeed * shotSpeed;
		float b = 2f * Vector2.Dot(relativeVelocity, offset);
		float c = offset.sqrMagnitude;
		float time;
		if (Mathf.Abs(a) < 0.001f)
		{
			time = Mathf.Abs(b) < 0.001f ? 0f : Mathf.Max(-c / b, 0f);
		}
		else
		{
			float discriminant = b * b - 4f * a * c;
			if (discriminant < 0f)
			{
				return targetPosition;
			}
			float root = Mathf.Sqrt(discriminant);
			float first = (-b + root) / (2f * a);
			float second = (-b - root) / (2f * a);
			time = first > 0f ? (second > 0f ? Mathf.Min(first, second) : first) : Mathf.Max(second, 0f);
		}
		return targetPosition + relativeVelocity * time;
	}
}
