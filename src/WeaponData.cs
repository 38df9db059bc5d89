using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The weapon catalogue, by hero, and the weapon in use (kept on the device). A weapon is unlocked
/// when the account holds it, and available to buy when the player has its level and holds the
/// weapons it requires.
/// </summary>
public class WeaponData : StaticData<WeaponData, WeaponDataResponse>
{
	private const string CurrentWeaponKey = "wpn";

	private List<WeaponItem> weapons = new List<WeaponItem>();

	/// <summary>
	/// The weapons of each hero, by the hero's id.
	/// </summary>
	public Dictionary<int, List<WeaponItem>> Weapons { get; private set; } = new Dictionary<int, List<WeaponItem>>();

	// A copy: callers may change the list.
	public List<WeaponItem> WeaponItems
	{
		get { return weapons.ToList(); }
	}

	/// <summary>
	/// The weapon in use; at first the first weapon held.
	/// </summary>
	public EWeaponType CurrentWeapon
	{
		get { return (EWeaponType)PlayerPrefsManager.GetInt(CurrentWeaponKey, (int)CurrentUnlockedWeapons.FirstOrDefault(), true); }
		set { PlayerPrefsManager.SetInt(CurrentWeaponKey, (int)value, true, true); }
	}

	public int CurrentWeaponId
	{
		get { return (int)CurrentWeapon; }
	}

	/// <summary>
	/// The weapon chosen as a boost for the next match; Empty when none.
	/// </summary>
	public EWeaponType StartBoostWeaponType { get; set; } = EWeaponType.Empty;

	public List<EWeaponType> CurrentUnlockedWeapons
	{
		get { return weapons.Where(w => IsWeaponUnlocked(w.Id)).Select(w => w.WeaponType).ToList(); }
	}

	public int MaxDamage
	{
		get { return weapons.Count > 0 ? weapons.Max(w => w.Damage) : 0; }
	}

	public float MaxRate
	{
		get { return weapons.Count > 0 ? weapons.Max(w => w.Rate) : 0f; }
	}

	public float MaxReloadRate
	{
		get { return weapons.Count > 0 ? weapons.Max(w => w.ReloadRate) : 0f; }
	}

	public WeaponItem GetWeapon(int weaponId)
	{
		return weapons.FirstOrDefault(w => w.Id == weaponId);
	}

	public WeaponItem GetWeapon(EWeaponType weaponType)
	{
		return GetWeapon((int)weaponType);
	}

	/// <summary>
	/// The hero's weapon in use: the current weapon if it is the hero's, else the hero's first.
	/// 0 for a hero without weapons.
	/// </summary>
	public int GetCurrentWeapon(EHeroType heroType)
	{
		WeaponItem current = GetWeapon(CurrentWeaponId);
		if (current != null && current.HeroType == heroType)
		{
			return current.Id;
		}

		WeaponItem first = weapons.FirstOrDefault(w => w.HeroType == heroType);
		return first != null ? first.Id : 0;
	}

	/// <summary>
	/// Puts the hero's weapon in use; a weapon that is not the hero's is ignored.
	/// </summary>
	public void SetWeapon(EHeroType heroType, int weaponId)
	{
		WeaponItem weapon = GetWeapon(weaponId);
		if (weapon != null && weapon.HeroType == heroType)
		{
			CurrentWeapon = weapon.WeaponType;
		}
	}

	public bool IsWeaponUnlocked(EWeaponType weaponType)
	{
		return IsWeaponUnlocked((int)weaponType);
	}

	public bool IsWeaponUnlocked(int weaponId)
	{
		return InventoryData.Instance.HasItemByTypeAndId(EEntityType.Weapon, weaponId);
	}

	/// <summary>
	/// False for a weapon not in the catalogue.
	/// </summary>
	public bool IsWeaponAvailable(EWeaponType weaponType)
	{
		WeaponItem weapon = GetWeapon(weaponType);
		return weapon != null && weapon.RequiredLevel <= UserData.Instance.Level && GetRequiredWeaponTypes(weaponType).All(IsWeaponUnlocked);
	}

	public int GetRequiredLevel(EWeaponType weaponType)
	{
		WeaponItem weapon = GetWeapon(weaponType);
		return weapon != null ? weapon.RequiredLevel : 0;
	}

	public List<EWeaponType> GetRequiredWeaponTypes(EWeaponType weaponType)
	{
		WeaponItem weapon = GetWeapon(weaponType);
		return weapon != null ? weapon.requiredWeapons.Select(id => (EWeaponType)id).ToList() : new List<EWeaponType>();
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(WeaponDataResponse response)
	{
		if (response == null || response.weapons == null)
		{
			return ParsingDataErrorCode;
		}

		weapons = response.weapons;
		Weapons = weapons.GroupBy(w => (int)w.HeroType).ToDictionary(g => g.Key, g => g.ToList());
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<WeaponDataResponse>(target, ERestMethodType.GetWeaponData, (response, error) => callback.SafeInvoke(response, error));
	}
}
