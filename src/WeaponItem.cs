using System;

/// <summary>
/// A weapon of the catalogue: its id is its type, it belongs to a hero and a shop column, and it
/// can be bought once the player has the level and the weapons it requires.
/// </summary>
[Serializable]
public class WeaponItem
{
	public int id;
	public EHeroType heroType;
	public EWeaponClassType weaponClassType;
	public int requiredLevel;
	public int[] requiredWeapons = new int[0];
	public bool isPremium;
	public int power;
	public int damage;
	public float rate;
	public float reloadRate;
	public float killDistance;
	public int price;
	public EMoneyType moneyType;
	public int gameFestId;

	public int Id { get { return id; } }

	public EWeaponType WeaponType { get { return (EWeaponType)id; } }

	public EHeroType HeroType { get { return heroType; } }

	public EWeaponClassType WeaponClassType { get { return weaponClassType; } }

	public int RequiredLevel { get { return requiredLevel; } }

	public bool IsPremium { get { return isPremium; } }

	public int Power { get { return power; } }

	public int Damage { get { return damage; } }

	public float Rate { get { return rate; } }

	public float ReloadRate { get { return reloadRate; } }

	public float KillDistance { get { return killDistance; } }

	public int Price { get { return price; } }

	public EMoneyType MoneyType { get { return moneyType; } }

	public int GameFestId { get { return gameFestId; } }
}
