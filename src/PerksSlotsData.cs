/// <summary>
/// What the hero's perks do to its abilities.
/// </summary>
public static class PerksSlotsData
{
	/// <summary>
	/// What the hero's perks, at the levels reached, add to that value of the named ability (the
	/// perks' key "ABILITY.Mine.CAST_DURATION"); 0 when none does.
	/// </summary>
	public static float CalculatePerkAbilityModify(EHeroType heroType, string abilityName, string modifyName)
	{
		return PerksData.Instance.GetPerkUpgrade(heroType, string.Format("ABILITY.{0}.{1}", abilityName, modifyName));
	}
}
