/*
 * Holds one hero's settings as read and written by Unity's serializer, with hooks that convert
 * between the stored fields and the runtime view. After deserializing, the stored heroId is cast
 * to HeroType and the four ability id fields are appended to abilityIds. Before serializing, only
 * heroId is refreshed from HeroType. ToString formats all values for logging.
 */
using System;
using System.Collections.Generic;
using IXDETIX.Network;
using UnityEngine;
using System.Linq;

/// <summary>
/// Hero config from the server; the four ability ids arrive as separate fields and are gathered
/// into abilityIds.
/// </summary>
[Serializable]
public class HeroItem : ISerializationCallbackReceiver
{
    public int id;
   
    [SerializeField]
    protected int heroId;

    public int skinId;

    public string name;

    public int lvl;

    public int modelId;

    public EHeroType HeroType { get; set; }

    [SerializeField]
    protected int abilityId_1;

    [SerializeField]
    protected int abilityId_2;

    [SerializeField]
    protected int abilityId_3;

    [SerializeField]
    protected int abilityId_4;

    /// <summary>
    /// Each deserialize adds four more ids without clearing, so a reused instance grows past four.
    /// </summary>
    public List<int> abilityIds = new List<int>(4);

    public int maxStamina;

    public int baseStamina;

    public int maxHealth;

    public int hpBarDimension;

    public int armorBarDimension;
    
    public int startHealth;

    public int maxShield; 

    public int increaseStaminaSpeed;

    public int decreaseStaminaSpeed;

    public int minSpeed;

    public float baseSpeed;

    public int sprintSpeed;

    public int medKitHealPc;

    public int medKitKingHealPc;

    public int shieldRepairPc;

    public float uiMaxSpeed;

    public int uiMaxHealth;

    public int uiMaxPower;

    public void OnBeforeSerialize()
    {
        // The hero type is serialized as its int value.
        heroId = (int)HeroType;
    }

    public void OnAfterDeserialize()
    {
        // The cast does no range check, so an id with no matching EHeroType member still becomes a
        // HeroType holding that number.
        HeroType = (EHeroType)heroId;
        // Appended in field order, so on a fresh instance abilityIds[0] is abilityId_1 and
        // abilityIds[3] is abilityId_4. Changes to abilityIds are not copied back into these
        // fields on serialize.
        abilityIds.Add(abilityId_1);
        abilityIds.Add(abilityId_2);
        abilityIds.Add(abilityId_3);
        abilityIds.Add(abilityId_4);
    }

    public override string ToString()
    {
        // Stamina prints as base over max, for example stamina=50/100, and the ability ids are
        // comma-joined.
        return string.Format("[HeroItem id={0} HeroType={1} name={2} lvl={3} modelId={4} abilitiesIds=[{5}] stamina={6}/{7} maxHealth={8} hpBarDimension={9} armorBarDimension={10} startHealth={11} maxShield={12} increaseStaminaSpeed={13} decreaseStaminaSpeed={14} minSpeed={15} baseSpeed={16} sprintSpeed={17} medKitHealPc={18} medKitKingHealPc={19} shieldRepairPc={20} uiMaxSpeed={21} uiMaxHealth={22} uiMaxPower={23} skinId={24}]", 
            id, HeroType, name, lvl, modelId, string.Join(", ", abilityIds.Select(ai => ai.ToString()).ToArray()), baseStamina, maxStamina, maxHealth, hpBarDimension, armorBarDimension, 
            startHealth, maxShield, increaseStaminaSpeed, decreaseStaminaSpeed, minSpeed, baseSpeed, sprintSpeed, medKitHealPc, medKitKingHealPc, shieldRepairPc, uiMaxSpeed, uiMaxHealth, uiMaxPower, skinId);
    }
}
