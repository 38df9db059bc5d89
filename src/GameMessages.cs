/*
 * Defines one plain struct per game event to carry its data: aiming and movement, damage, health
 * and armor changes, deaths and kills, abilities, pickups, control points, trigger zones, world
 * object removal, round state and user data. Each is a field-only value type with no behaviour.
 * Copying one copies array and object references, not their contents, so every copy of a message
 * still points to the same arrays and objects.
 */
using UnityEngine;

//Aiming state changed
public struct OnAimingStateChangedMessage
{
	public bool aiming;
}

//Ability blocked or unblocked
public struct OnBlockMessage
{
	public bool isBlock;
	public EAbility ability;
}

public struct OnCameraTargetSetMessage
{
	public GameObject target;
}

public struct OnControlPointTimerUpdatedMessage
{
	public int controlPointIndex;
}

public struct OnControlPointsListUpdatedMessage
{
	/// <summary>
	/// These are two separate arrays, and nothing here keeps their lengths equal, so a receiver
	/// that pairs them by index must check both lengths.
	/// </summary>
	public ControlPointData[] controlPointsData;
	public Transform[] controlPointsTransforms;
}

public struct OnCooldownStartMessage
{
	public int abilityId;
}

public struct OnEffectsChangedMessage
{
	public int goid;
	public int effectsMask;
}

public struct OnEvacPointActivatedMessage
{
	public EvacpointController evacpointController;
}

public struct OnGameBreakMessage
{
	public string error;
}

public struct OnGameEndedMessage
{
	public EGameModeType type;
}

public struct OnGameObjectDamagedMessage
{
	public int goid;
	public int damageValue;
	public int index;
	public bool isArmor;
}

public struct OnGameObjectShootMessage
{
	public int goId;
	public Vector2 targetPosition;
}

public struct OnHeroPickMessage
{
	public int heroId;
	public int weaponId;
	/// <summary>
	/// default(OnHeroPickMessage) leaves perksIds null, so a receiver should handle null as well as
	/// an empty array.
	/// </summary>
	public int[] perksIds;
}

public struct OnKilledPlayerMessage
{
	public string nickname;
}

public struct OnMinimapUpdatedMessage
{
	public PlayerMinimapData[] playersMinimapData;
}

public struct OnMovingStateChangedMessage
{
	public bool moving;
}

public struct OnPickUpObject
{
	public EPickupType type;
	public int entityType;
	public int count;
}

public struct OnPlayerArmorChangedMessage
{
	public IStats statsObject;
	public float armor;
	public float maxArmor;
}

public struct OnPlayerDeadMessage
{
	public IStats statsObject;
}

public struct OnPlayerHealthChangedMessage
{
	public IStats statsObject;
	public float health;
	public float maxHealth;
}

public struct OnPlayerKilledByPlayerMessage
{
	public string killerNickname;
	public int killerModelId;
	public int killerSkinId;
	public int weaponId;
}

public struct OnPlayerUsedAbilityMessage
{
	public int goId;
	public int abilityId;
	/// <summary>
	/// Nullable, so a receiver must check HasValue before reading Value, which throws
	/// InvalidOperationException when no position is set.
	/// </summary>
	public Vector2? targetPosition;
}

public struct OnReadyMessage
{
	public int seconds;
	public float startReadyTime;
}

public struct OnRecieveSmileMessage
{
	public ESmileType type;
	public int sender;
}

public struct OnRedPointsInitedMessage
{
	public int goid;
	public int damageValue;
	public int index;
}

public struct OnRemoveDynamicObjectFromGameWorldMessage
{
	public GameWorldObjectController cotroller;
}

public struct OnRemoveEntityFromWorldMessage
{
	public NetworkEntityController cotroller;
}

public struct OnRemoveMMOItemObjectFromGameWorldMessage
{
	public GameWorldObjectController cotroller;
	public BaseSFSMapObjectStaticData objectData;
}

public struct OnRoundStateChangedMessage
{
	public ESFSRoundState roundState;
}

public struct OnTriggerZonesUpdatedMessage
{
	public TriggerZoneData[] triggerZoneDatas;
	/// <summary>
	/// As with the control point message, triggerZoneDatas and targets are independent arrays and
	/// their lengths are not kept in step.
	/// </summary>
	public Transform[] targets;
}

public struct OnUnsuccessfulShotMessage
{
	public bool isShooting;
	public int bulletsCount;
}

public struct OnUserDataUpdated
{
	public GameUserRecord gameUserRecord;
}

public struct OnWeaponReloadChanger
{
	public bool isWeaponReload;
}

public struct AbilityStateSnapshot
{
    public EAbilityControlState state;
    public long serverTime;
}

public struct OnAbilitiesControlsStatesUpdatedMessage
{
   /// <summary>
   /// Copying the message copies only this array reference, so every copy sees the same
   /// AbilityStateSnapshot elements.
   /// </summary>
   public AbilityStateSnapshot[] states;

   public bool blockShoot;
   public bool blockMove;
   public bool blockAbilities;
}

public struct OnPlayerStunedMessage
{
    public IStats statsObject;
    public bool isStun;
}
