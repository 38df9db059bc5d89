using System;
using System.Collections.Generic;
using System.Linq;
using IXDETIX.Network;
using UnityEngine;

/// <summary>
/// The ability catalogue: the values of the heroes' abilities, which perks raise, and how each is
/// played (its visual data, the settings assets in Resources/Abilities, by the ability's id). The
/// local player's uses of its abilities start here.
/// </summary>
public class AbilitiesData : StaticData<AbilitiesData, AbilitiesDataResponse>
{
	/// <summary>
	/// The weapons that abilities put in a hero's hands for a while; none of the catalogue's
	/// abilities gives one.
	/// </summary>
	public static readonly List<EWeaponType> AbilitiesWeapons = new List<EWeaponType>();

	private const string VISUAL_DATAS_PATH = "Abilities";

	public List<AbilityDataItem> abilities = new List<AbilityDataItem>();

	public Dictionary<int, AbilityVisualDataScriptableObject> visualDatas = new Dictionary<int, AbilityVisualDataScriptableObject>();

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
		visualDatas = Resources.LoadAll<AbilityVisualDataScriptableObject>(VISUAL_DATAS_PATH).ToDictionary(v => v.id);
		return EParsingDataErrorCodes.None;
	}

	/// <summary>
	/// The local player uses its ability of that order (the first when none is named), aimed as the
	/// click tells, once its energy is full and nothing blocks its abilities: the ability's controller
	/// plays it, and the next command tells the server, with the aimed point for an aimed ability
	/// (that far ahead of the player, turned as the camera is; a tap aims where the player faces).
	/// </summary>
	public void UseAbility(int orderId = 0, AbilityClickData clickData = null)
	{
		HumanPlayerController player = GameLogic.Instance != null ? GameLogic.Instance.LocalPlayer : null;
		if (player == null || !player.IsAlive || player.energyPoints < 1f || player.AbilitiesController.IsBlockAbilities || orderId >= player.AbilitiesController.Abilities.Count)
		{
			return;
		}

		AbilityController ability = player.AbilitiesController.Abilities[orderId];
		clickData = clickData ?? new AbilityClickData();
		Vector2? target = null;
		if (visualDatas[ability.AbilityId].directionType != EAbilityDirectionType.None)
		{
			Vector3 aim = new Vector3(clickData.position.x, 0f, clickData.position.y);
			aim = aim.sqrMagnitude <= 0.00001f ? player.CachedTransform.forward : Quaternion.Euler(0f, GameLogic.Instance.cameraController.eulerAngles.y, 0f) * aim;
			target = player.MapPosition + new Vector2(aim.x, aim.z) * ability.Data.abilityParams.distance;
		}
		ability.UseLocalAbility(clickData);
		GameLogic.Instance.PlayerUseAbility(ability.AbilityId, target);
	}

	public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
	{
		RestAPICore.GetStaticData<AbilitiesDataResponse>(target, ERestMethodType.GetAbilitiesData, (response, error) => callback.SafeInvoke(response, error));
	}
}
