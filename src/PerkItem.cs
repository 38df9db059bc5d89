/*
 * Serializable perk definition. Unity serialization fills the int fields, OnAfterDeserialize turns
 * them into the typed properties, and OnBeforeSerialize copies them back. Count reads the owned
 * amount from InventoryData. GetLocalPerkInventoryItem builds an item from a stored player
 * preference, falling back to defaultCount.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class PerkItem : IUserData, ISerializationCallbackReceiver
{
    public int sortingOrder;
    public int perkValue;
    public bool isPremium;
    [SerializeField]
    protected int perkType;
    [SerializeField]
    protected int perkCommonType;
    [SerializeField]
    protected int defaultCount;
    [SerializeField]
    protected int perkClassType;
    public string title = string.Empty;
    protected ObscuredInt count = -1;
    [SerializeField]
    protected int requiredLevel = 1;
    [SerializeField]
    protected int translateToPerkType;

    public PerkItem()
    {
    }

    /// <summary>
    /// The typed properties hold their values only after OnAfterDeserialize or an explicit set.
    /// </summary>
    public EPerkType PerkType { get; set; }

    public EEntityClassType PerkClassType { get; set; }

    public EPerkCommonType PerkCommonType { get; set; }

    public ObscuredInt RequiredLevel { get; set; }

    // The perk type this perk has been turned into, as the catalogue gives it; Undefined while it is a perk of its own,
    // as the perks table lists it.
    public EPerkType TranslateToPerkType
    {
        get { return (EPerkType)this.translateToPerkType; }
    }

    public bool IsPremium
    {
        get { return this.isPremium; }
    }

    public int Count
    {
        get
        {
            var inventoryItem = InventoryData.Instance.GetItemByTypeAndId(EEntityType.Perk, (int)this.PerkType);
            // Zero when the inventory has no entry for this perk type.
            return inventoryItem == null ? 0 : (int)inventoryItem.EntityCount;
        }
    }

    public bool IsAvailableByRequiredLevel
    {
        // Reads the serialized field, not RequiredLevel, so a value set on the property counts
        // here only after OnBeforeSerialize. For level 3 and required 3, the result is true.
        get { return UserData.Instance.Level >= this.requiredLevel; }
    }

    public InventoryItem GetLocalPerkInventoryItem()
    {
        // The preference key is formed from the perk type's number, and defaultCount applies when
        // nothing is stored under it.
        return new InventoryItem(EEntityType.Perk, (int)this.PerkType, 1)
        {
            EntityCount = PlayerPrefsManager.GetInt(string.Format(PerkItemPrefsKeys.perkCountKeyFormat, (int)this.PerkType), this.defaultCount, true)
        };
    }

    public void Init()
    {
    }

    public void OnBeforeSerialize()
    {
        this.perkType = (int)this.PerkType;
        this.perkCommonType = (int)this.PerkCommonType;
        this.perkClassType = (int)this.PerkClassType;
        this.requiredLevel = (int)this.RequiredLevel;
    }

    public void OnAfterDeserialize()
    {
        // The casts do no range check, so an unknown number becomes an unnamed enum value.
        this.PerkType = (EPerkType)this.perkType;
        this.PerkCommonType = (EPerkCommonType)this.perkCommonType;
        this.PerkClassType = (EEntityClassType)this.perkClassType;
        this.RequiredLevel = this.requiredLevel;
    }
}
