using UnityEngine;

/// <summary>
/// A weapon model held by a hero: in the hand, or on the body (a weapon that is not hand-held). In a
/// match it keeps its magazine and its cooldown between shots and reloads, from the weapon's static
/// data on the game server (by its prefab id), and where its shells come out.
/// </summary>
public class BaseWeaponController : GameWorldObjectController
{
	[SerializeField]
	protected bool isHandWeapon = true;

	public EWeaponType weaponType;

	public WeaponAnimatorController weaponAnimator;

	/// <summary>
	/// Where the shells come out, on the map's plane, from the player's centre as it faces forward.
	/// </summary>
	[SerializeField]
	protected Vector2 shellSpawnRelativePoint = new Vector2(0f, 0.5f);

	[HideInInspector]
	public int magazineSize;

	private float cooldownStartTime;
	private float cooldownDuration;

	public bool IsHandWeapon
	{
		get { return isHandWeapon; }
	}

	public Vector2 ShellSpawnRelativePoint
	{
		get { return shellSpawnRelativePoint; }
	}

	/// <summary>
	/// The player holding the weapon.
	/// </summary>
	public HumanPlayerController MasterPlayerController
	{
		get { return GetComponentInParent<HumanPlayerController>(); }
	}

	/// <summary>
	/// The player's velocity and facing, on the map's plane, as the weapon last heard them.
	/// </summary>
	public Vector2 Velocity { get; private set; }

	public Vector2 Forward { get; private set; }

	private WeaponSFSMapObjectStaticData StaticData
	{
		get { return GameLogic.Instance != null ? GameLogic.Instance.worldController.GetSFSStaticData<WeaponSFSMapObjectStaticData>(EObjectType.weapon, ExportData.prefabId) : null; }
	}

	public int MagazineCapacity
	{
		get { return StaticData != null ? StaticData.magazineCapacity : 1; }
	}

	public int MaxMagazinesCount
	{
		get { return StaticData != null ? StaticData.magazinesCount : 1; }
	}

	public float ReloadCooldown
	{
		get { return StaticData != null ? StaticData.reloadCooldown / 1000f : 0f; }
	}

	public float AimDelay
	{
		get { return StaticData != null ? StaticData.aimDelay : 0f; }
	}

	public bool Interception
	{
		get { return StaticData != null && StaticData.interception; }
	}

	/// <summary>
	/// How far the weapon reaches from the player's centre: its aim area's distance beyond the
	/// point where its shells come out; 0 without static data.
	/// </summary>
	public float MaxDistanceWithOffset
	{
		get { return StaticData != null ? StaticData.aimAreaDistance + shellSpawnRelativePoint.magnitude : 0f; }
	}

	/// <summary>
	/// Whether the weapon is aimed (it has an aim area).
	/// </summary>
	public bool IsAimingWeapon
	{
		get { return StaticData != null && StaticData.aimAreaDistance > 0f; }
	}

	public bool CanShoot
	{
		get { return CooldownProgress >= 1f; }
	}

	/// <summary>
	/// How far the cooldown has run, from 0 to 1 (ready).
	/// </summary>
	public float CooldownProgress
	{
		get { return cooldownDuration > 0f ? Mathf.Clamp01((Time.time - cooldownStartTime) / cooldownDuration) : 1f; }
	}

	public void Cooldown(float seconds)
	{
		cooldownStartTime = Time.time;
		cooldownDuration = seconds;
	}

	public void SetupMagazineSize(int size)
	{
		magazineSize = size;
	}

	public void SetDirections(Vector2 velocity, Vector2 forward)
	{
		Velocity = velocity;
		Forward = forward;
	}

	/// <summary>
	/// A shot: the weapon cools down for its time between shots.
	/// </summary>
	public void Shoot()
	{
		weaponAnimator.PlayShoot();
		Cooldown(StaticData != null ? StaticData.shootCooldown / 1000f : 0f);
	}
}
