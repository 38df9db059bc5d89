/// <summary>
/// Medals a player earns in a round; the server names them by these names.
/// </summary>
public enum EGameMedalsType
{
	None = 0,
	RevengeMedal = 1,
	NoDamageMedal = 2,
	TripleTankKillMedal = 3,
	DoubleTankKillMedal = 4,
	HalfHealthMedal = 5,
	NoShootsMedal = 6,
	MostKillerMedal = 7,
	MostDamageDonesMedal = 8,
	AllBonusesCollectedMedal = 9,
	PowerfulUpgrade = 10,
	FastestMedal = 11,
	BestWeaponSkillMedal = 12,
	BestJetmanSkillMedal = 13,
	AvengerMedal = 14,
	QuickMO = 15,
	LongMO = 16,
	PlayingDoneByMO = 17,
	ConsecutiveKillsInGameCount = 18,
	ConsecutiveKillsInRowCount = 19,
}
