using UnityEngine;

/// <summary>
/// A shell that a weapon fires: it flies from the weapon's muzzle at its static data's speed, turned
/// by its angle from where the shooter faces (or to where it meets its target, when the weapon
/// intercepts), as far as the weapon reaches. The first player it hits other than the shooter and
/// the shooter's teammates, or obstacle not yet destroyed, is hit; the local player's hits go to the
/// game server. Then it is gone.
/// </summary>
public class BaseShellController : GameWorldObjectController
{
	private const float DEFAULT_RANGE = 10f;

	private float speed;
	private Vector3 direction;
	private float distanceLeft;
	private HumanPlayerController shooter;

	public void SetupWithManualMode(HumanPlayerController shooter, float angle, GameWorldObjectController target, bool interception, int shooterUserId)
	{
		this.shooter = shooter;
		ShellSFSMapObjectStaticData data = StaticData as ShellSFSMapObjectStaticData;
		speed = data != null ? data.Speed : 0f;

		Vector3 muzzle = Quaternion.Euler(shooter.CachedTransform.localEulerAngles) * new Vector3(shooter.CurrentWeaponController.ShellSpawnRelativePoint.x, 0f, shooter.CurrentWeaponController.ShellSpawnRelativePoint.y);
		CachedTransform.localPosition = shooter.CachedTransform.localPosition + muzzle;

		Vector3 forward = shooter.CachedTransform.localRotation * Vector3.forward;
		if (interception && target != null)
		{
			Vector2 from = new Vector2(CachedTransform.localPosition.x, CachedTransform.localPosition.z);
			Vector2 targetVelocity = target is MovingObjectController ? ((MovingObjectController)target).Velocity : Vector2.zero;
			Vector2 meeting = MathExtensions.FirstOrderIntercept(from, shooter.Velocity, speed, new Vector2(target.CachedTransform.localPosition.x, target.CachedTransform.localPosition.z), targetVelocity);
			forward = new Vector3(meeting.x - from.x, 0f, meeting.y - from.y).normalized;
		}
		direction = Quaternion.Euler(0f, angle, 0f) * forward;
		CachedTransform.localRotation = Quaternion.LookRotation(direction);

		WeaponSFSMapObjectStaticData weapon = GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.weapon, shooter.CurrentWeaponController.ExportData.prefabId);
		distanceLeft = weapon != null && weapon.aimAreaDistance > 0f ? weapon.aimAreaDistance : DEFAULT_RANGE;
	}

	public override void UpdateObject()
	{
		if (shooter == null)
		{
			return;
		}

		float step = Mathf.Min(speed * Time.deltaTime, distanceLeft);
		Vector3 worldDirection = GameLogic.Instance.worldController.mapObjectsGroupTransform.TransformDirection(direction);
		foreach (RaycastHit hit in Physics.RaycastAll(new Ray(CachedTransform.position, worldDirection), step))
		{
			PlayerController victim = hit.collider.GetComponentInParent<PlayerController>();
			if (victim != null && victim != shooter && !victim.isDead && !GameLogic.Instance.UsersManager.IsTeammate(victim.userId, shooter.userId))
			{
				if (shooter.isMe)
				{
					GameLogic.Instance.AddHit(victim.GoId, 1f);
				}
				Remove();
				return;
			}

			DestroyableObstacleController obstacle = hit.collider.GetComponentInParent<DestroyableObstacleController>();
			if (obstacle != null && !obstacle.IsDestroyed)
			{
				if (shooter.isMe)
				{
					GameLogic.Instance.AddHit(obstacle.GoId, 1f);
				}
				Remove();
				return;
			}
		}

		CachedTransform.localPosition += direction * step;
		distanceLeft -= step;
		if (distanceLeft <= 0f)
		{
			Remove();
		}
	}

	private void Remove()
	{
		shooter = null;
		Destroy(CachedGameObject);
	}
}
