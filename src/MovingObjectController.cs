using UnityEngine;

/// <summary>
/// A world object that the server moves: it glides to the position the server last gave
/// (desiredPosition, in the map's space) and keeps its velocity on the map's plane (x, z). It faces
/// where it is told to look or aim, else where it goes.
/// </summary>
public class MovingObjectController : GameWorldObjectController
{
	private const float FACING_HOLD_SECONDS = 0.5f;

	/// <summary>
	/// The speed of a walk; faster is a run.
	/// </summary>
	public float normalSpeed = 5f;

	/// <summary>
	/// How fast the object closes on its position from the server, in units a second.
	/// </summary>
	public float maxSpeed = 12f;

	[HideInInspector]
	public Vector3 desiredPosition;

	private Vector3 lastPosition;
	private float lastFacingTime = -1f;

	public Vector2 Velocity { get; private set; }

	protected override void OnEnable()
	{
		base.OnEnable();
		desiredPosition = CachedTransform.localPosition;
		lastPosition = desiredPosition;
		Velocity = Vector2.zero;
	}

	protected void Update()
	{
		UpdatePosition();
	}

	public void StopMoving()
	{
		desiredPosition = CachedTransform.localPosition;
		lastPosition = desiredPosition;
		Velocity = Vector2.zero;
	}

	protected virtual void UpdatePosition()
	{
		CachedTransform.localPosition = Vector3.MoveTowards(CachedTransform.localPosition, desiredPosition, maxSpeed * Time.deltaTime);
		Vector3 moved = CachedTransform.localPosition - lastPosition;
		lastPosition = CachedTransform.localPosition;
		Velocity = Time.deltaTime > 0f ? new Vector2(moved.x, moved.z) / Time.deltaTime : Vector2.zero;
		if (Velocity.sqrMagnitude > 0.01f && Time.time - lastFacingTime > FACING_HOLD_SECONDS)
		{
			ChangeObjectDirection(Velocity.normalized);
		}
	}

	public virtual void Look(Vector2 direction)
	{
		lastFacingTime = Time.time;
		ChangeObjectDirection(direction);
	}

	public virtual void Aim(Vector2 direction)
	{
		lastFacingTime = Time.time;
		ChangeObjectDirection(direction);
	}

	/// <summary>
	/// Turns the object to face the direction on the map's plane.
	/// </summary>
	public void ChangeObjectDirection(Vector2 direction)
	{
		if (direction != Vector2.zero)
		{
			CachedTransform.localRotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.y));
		}
	}
}
