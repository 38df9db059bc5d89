/// <summary>
/// Kinds of weapon: a weapon's type is its id in the weapon catalogue (WeaponData). Undefined is
/// no weapon set, Empty no start boost chosen, weapon_none empty hands.
/// </summary>
public enum EWeaponType
{
	Undefined = 0,
	Empty = -1,
	weapon_none = -2,
	Flamethrower = 4,
}
