/// <summary>
/// The kinds of ability, each played by its own controller; an ability's visual data names its
/// kind.
/// </summary>
public enum EAbilityType
{
	Armor = 1,
	HeadShot = 2,
	MedDrones = 3,
	Mine = 4,
	Trap = 5,
	Tremors = 6,
	Turret = 7,
}
