using UnityEngine;

/// <summary>
/// A hero model's animations and what it carries: the weapon shown (a prefab from
/// Prefabs/Weapons/, put on the hand or the body anchor), the level aura and the fake shadow; in a
/// match also the decal under it (its team's colour), the ability's decal when energy is full, the
/// king's crown, blood when health is low, aiming and shooting, the abilities' casts and uses (by
/// the ability's order: "CastAbility1" the first's) and the local player's aim of an ability.
/// </summary>
public class HumanAnimatorController : PlayerAnimatorController
{
	public Transform handWeaponAnchor;

	public Transform nonHandWeaponAnchor;

	[SerializeField]
	protected Transform fakeShadowTransform;

	// One aura a skin level, the first for level 1.
	[SerializeField]
	protected GameObject[] auras = new GameObject[0];

	[SerializeField]
	protected GameObject decal;

	[SerializeField]
	protected GameObject abilityDecal;

	[SerializeField]
	protected GameObject kingCrown;

	[SerializeField]
	protected GameObject lowHealthBlood;

	[SerializeField]
	protected AbilityPositioningView abilityPositioning;

	[System.NonSerialized]
	public BaseWeaponController currentWeaponController;

	public EPlayerDecalType DecalType { get; private set; }

	public AbilityPositioningView AbilityPositioning
	{
		get { return abilityPositioning; }
	}

	// The weapons in the hand; the one shown is the only one.
	[System.NonSerialized]
	public BaseWeaponController[] primaryWeapons = new BaseWeaponController[0];

	/// <summary>
	/// Replaces the weapon shown; a weapon without a prefab leaves none.
	/// </summary>
	public void ShowWeapon(EWeaponType weaponType)
	{
		if (currentWeaponController != null)
		{
			Destroy(currentWeaponController.CachedGameObject);
			currentWeaponController = null;
		}

		GameObject prefab = Resources.Load<GameObject>(ResourcesStrings.WeaponsPrefabsFolderPath + (int)weaponType);
		BaseWeaponController weapon = prefab != null ? prefab.GetComponent<BaseWeaponController>() : null;
		if (weapon != null)
		{
			currentWeaponController = Instantiate(weapon, weapon.IsHandWeapon ? handWeaponAnchor : nonHandWeaponAnchor);
			currentWeaponController.CachedGameObject.SetActive(true);
		}
	}

	public void ShowPrimaryWeapon(int weaponId)
	{
		ShowWeapon((EWeaponType)weaponId);
		primaryWeapons = currentWeaponController != null ? new[] { currentWeaponController } : new BaseWeaponController[0];
	}

	public void ShowPrimaryWeaponIdle()
	{
		animator.SetBoolSafe("PrimaryWeapon", true);
	}

	public void PlayStay()
	{
		animator.SetTriggerSafe("Stay");
	}

	public void PlayWin()
	{
		animator.SetTriggerSafe("Win");
	}

	/// <summary>
	/// Shows the shadow on the floor at that height, moved by the offset (x, z).
	/// </summary>
	public void ShowFakeShadow(float floorY, Vector2 offset)
	{
		fakeShadowTransform.gameObject.SetActive(true);
		fakeShadowTransform.localPosition = new Vector3(offset.x, floorY, offset.y);
	}

	/// <summary>
	/// Shows the aura of the skin level only; level 0 shows none.
	/// </summary>
	public void SetupAura(int level)
	{
		for (int i = 0; i < auras.Length; i++)
		{
			auras[i].SetActive(i == level - 1);
		}
	}

	public void HideWeapon()
	{
		if (currentWeaponController != null)
		{
			Destroy(currentWeaponController.CachedGameObject);
			currentWeaponController = null;
		}
	}

	public void SetWeaponAimState(bool aiming)
	{
		animator.SetBoolSafe("Aim", aiming);
	}

	public void PlayShoot()
	{
		animator.SetTriggerSafe("Shoot");
	}

	/// <summary>
	/// The decal under the player and the ability's, in the colour of the type.
	/// </summary>
	public void SetupDecal(EPlayerDecalType decalType)
	{
		DecalType = decalType;
		ShowDecal();
	}

	public void SetupAbilityDecal(EPlayerDecalType decalType)
	{
		abilityDecal.name = decalType.ToString();
	}

	public void ShowDecal()
	{
		decal.SetActive(DecalType != EPlayerDecalType.aim_state_off);
	}

	public void HideDecal()
	{
		decal.SetActive(false);
	}

	public void ShowDecalAbility()
	{
		abilityDecal.SetActive(true);
	}

	public void HideDecalAbility()
	{
		abilityDecal.SetActive(false);
	}

	/// <summary>
	/// The crown comes with its animation where every player sees it, else at once.
	/// </summary>
	public void ShowKing(bool animated)
	{
		kingCrown.SetActive(true);
		if (animated)
		{
			animator.SetTriggerSafe("King");
		}
	}

	public void HideKing()
	{
		kingCrown.SetActive(false);
	}

	public void SetActiveBloodOnLowHealth(bool active)
	{
		lowHealthBlood.SetActive(active);
	}

	/// <summary>
	/// The training round's animation of the weapon's reach around the player.
	/// </summary>
	public void ShowAimRadiusTutorAnimation()
	{
		animator.SetBoolSafe("AimRadiusTutor", true);
	}

	public void HideAimRadiusTutorAnimation()
	{
		animator.SetBoolSafe("AimRadiusTutor", false);
	}

	public void PlayCastAbility(int orderId)
	{
		animator.SetTriggerSafe("CastAbility" + (orderId + 1));
	}

	public void PlayUseAbility(int orderId)
	{
		animator.SetTriggerSafe("UseAbility" + (orderId + 1));
	}
}
