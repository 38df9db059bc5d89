/*
 * Describes an inventory entity by type, subtype id and count. Unity serializes only the backing
 * fields, so the serialization callbacks copy EntityType to and from its enum name string and
 * EntityCount to and from a plain int.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class EntityItem : ISerializationCallbackReceiver, IEntityItem
{
    
    public int entityId;

    [SerializeField]
    protected int entityCount;

    [SerializeField]
    protected string entityType = string.Empty;
    
    public EntityItem(){}

    public EntityItem(EEntityType type, int entityId, int count = 1)
    {
        EntityType = type;
        this.entityId = entityId;
        EntityCount = count;
    }

    #region Properties

    public EEntityType EntityType { get; set; }
    
    public ObscuredInt EntityCount { get; set; }


    #endregion

    public void OnBeforeSerialize()
    {
        entityType = EntityType.ToString();
        entityCount = EntityCount;
    }

    public void OnAfterDeserialize()
    {
        // A stored name that matches no EEntityType member makes Enum.Parse throw during
        // deserialization.
        EntityType = (EEntityType)Enum.Parse(typeof(EEntityType), entityType);
        EntityCount = entityCount;
    }

    public override string ToString()
    {
        return string.Format("[EntityItem][{0} {1} {2}]", EntityType, entityId, EntityCount);
    }

    public EEntityType GetEntityType()
    {
        return EntityType;
    }

    public int GetEntityCount()
    {
        return EntityCount;
    }

    public int GetEntitySubtype()
    {
        return entityId;
    }

    /// <summary>
    /// Builds a new InventoryItem carrying the same type, id and count; GetEntitySubtype reports
    /// the same entityId.
    /// </summary>
    public InventoryItem GetClone()
    {
        return new InventoryItem
        {
            EntityType = EntityType,
            entityId = entityId,
            EntityCount = EntityCount
        };
    }
}
