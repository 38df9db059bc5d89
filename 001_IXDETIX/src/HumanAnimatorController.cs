using UnityEngine;

/// <summary>
/// A hero model's animations and what it carries: the weapon shown (a prefab from
/// Prefabs/Weapons/, put on the hand or the body anchor), the level aura and the fake shadow.
/// </summary>
public class HumanAnimatorController : CachedMonoBehaviour
{
	[SerializeField]
	protected Animator animator;

	public Transform handWeaponAnchor;

	public Transform nonHandWeaponAnchor;

	[SerializeField]
	protected Transform fakeShadowTransform;

	// One aura a skin level, the first for level 1.
	[SerializeField]
	protected GameObject[] auras = new GameObject[0];

	[System.NonSerialized]
	public BaseWeaponController currentWeaponController;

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
}
