/// <summary>
/// The weapons shop's columns: the class of a weapon.
/// </summary>
public enum EWeaponClassType
{
	Light = 0,
	Heavy = 1,
	Armor = 2,
}
