using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// The ability catalogue: the values of the heroes' abilities, which perks raise.
/// </summary>
public class AbilitiesData : StaticData<AbilitiesData, AbilitiesDataResponse>
{
	/// <summary>
	/// The weapons that abilities put in a hero's hands for a while; none of the catalogue's
	/// abilities gives one.
	/// </summary>
	public static readonly List<EWeaponType> AbilitiesWeapons = new List<EWeaponType>();

	private List<AbilityDataItem> abilities = new List<AbilityDataItem>();

	/// <summary>
	/// The value of that key of the hero's abilities with what the hero's perks add to it at the
	/// levels reached; 0 when no ability of the hero has the key. The perk shown does not change it.
	/// </summary>
	public float GetAbilityWithPerkUpgrade(PerkDataItem perkItem, EHeroType heroType, string key)
	{
		HeroItem hero = HeroesData.Instance.GetHeroData(heroType);
		AbilityDataItem ability = hero != null ? abilities.FirstOrDefault(a => hero.abilityIds.Contains(a.id) && a.Params.ContainsKey(key)) : null;
		return ability != null ? ability.Params[key] + PerksData.Instance.GetPerkUpgrade(heroType, key) : 0f;
	}

	protected override EParsingDataErrorCodes InitWithDataResponse(AbilitiesDataResponse response)
	{
		if (response == null || response.abilities == null)
		{
			return ParsingDataErrorCode;
		}

		abilities = response.abilities;
		return EParsingDataErrorCodes.None;
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<AbilitiesDataResponse>(target, ERestMethodType.GetAbilitiesData, (response, error) => callback.SafeInvoke(response, error));
	}
}
