using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A player's abilities: a controller for each ability of its hero (the catalogue's, in the
/// hero's order, of the kind its visual data names), and whether its shooting, moving or abilities
/// are blocked, by a cast of its own or by the server's states of the snapshots.
/// </summary>
public class AbilitiesController
{
	private readonly HumanPlayerController player;
	private bool isBlockShooting;
	private bool isBlockMoving;
	private OnAbilitiesControlsStatesUpdatedMessage states;

	public List<AbilityController> Abilities { get; private set; }

	public AbilitiesController(HumanPlayerController player)
	{
		this.player = player;
		Abilities = new List<AbilityController>();
		GameUserRecord user = GameLogic.Instance.UsersManager.GetUser(player.userId);
		HeroItem hero = user != null ? HeroesData.Instance.GetHeroData((EHeroType)user.heroId) : null;
		foreach (int id in hero != null ? hero.abilityIds : new List<int>())
		{
			AbilityDataItem data = AbilitiesData.Instance.abilities.FirstOrDefault(a => a.id == id);
			AbilityVisualDataScriptableObject visualData;
			if (data == null || !AbilitiesData.Instance.visualDatas.TryGetValue(id, out visualData))
			{
				continue;
			}
			AbilityController ability = Create(visualData.abilityType, data, visualData);
			ability.orderId = Abilities.Count;
			// Each ability's effect is its own bit of the player's effects, by its order.
			ability.effectBitMask = new Extensions.BitMaskPacker(1u << ability.orderId);
			ability.Initialize(player);
			Abilities.Add(ability);
		}
	}

	public bool IsBlockShooting
	{
		get { return isBlockShooting || states.blockShoot; }
		set { isBlockShooting = value; }
	}

	public bool IsBlockMoving
	{
		get { return isBlockMoving || states.blockMove; }
		set { isBlockMoving = value; }
	}

	public bool IsBlockAbilities
	{
		get { return states.blockAbilities; }
	}

	/// <summary>
	/// The server's states of the player's abilities, from its latest snapshot.
	/// </summary>
	public void UpdateWithStates(OnAbilitiesControlsStatesUpdatedMessage states)
	{
		this.states = states;
	}

	/// <summary>
	/// A use of one of the player's abilities that the server tells: a remote player's controller
	/// plays it (the local player's played when it was used), and a thrown one flies from the player
	/// to its target.
	/// </summary>
	public void OnAbilityUsed(OnPlayerUsedAbilityMessage message)
	{
		AbilityController ability = Abilities.Find(a => a.AbilityId == message.abilityId);
		if (ability == null)
		{
			return;
		}
		if (!player.IsMe)
		{
			ability.UseRemoteAbility(message);
		}

		var grenadeData = AbilitiesData.Instance.visualDatas[message.abilityId] as GrenadeVisualDataScriptableObject;
		if (grenadeData != null && message.targetPosition.HasValue)
		{
			GrenadeAbilityObjectController grenade = Object.Instantiate(grenadeData.grenadePrefab, GameLogic.Instance.worldController.mapObjectsGroupTransform, false);
			grenade.CachedGameObject.SetActive(true);
			grenade.SetupWithManualMode(player, player.CachedTransform.localPosition,
				new Vector3(message.targetPosition.Value.x, 0f, message.targetPosition.Value.y), ability.Data.abilityParams.DetonationDelaySeconds);
		}
	}

	private static AbilityController Create(EAbilityType type, AbilityDataItem data, AbilityVisualDataScriptableObject visualData)
	{
		switch (type)
		{
			case EAbilityType.Armor:
				return new ArmorAbilityController(data, visualData);
			case EAbilityType.HeadShot:
				return new HeadShotAbilityController(data, visualData);
			case EAbilityType.MedDrones:
				return new MedDronesAbilityController(data, visualData);
			case EAbilityType.Mine:
				return new MineAbilityController(data, visualData);
			case EAbilityType.Trap:
				return new TrapAbilityController(data, visualData);
			case EAbilityType.Tremors:
				return new TremorsAbilityController(data, visualData);
			case EAbilityType.Turret:
				return new TurretAbilityController(data, visualData);
			default:
				return new AbilityController(data, visualData);
		}
	}
}
