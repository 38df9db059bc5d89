using System.Collections.Generic;
using System;
using System.Linq;
using IXDETIX.Network;

/// <summary>
/// Holds the perk catalogue and the perk slots loaded as static data. InitWithDataResponse stores
/// the items, a copy sorted by sortingOrder and the slots, then calls Init on each. Most queries
/// read the sorted copy. ActivatePerk and DeactivatePerk change a slot's CurrentPerkType.
/// GetActiveAndAvailablePerks combines the slots with the inventory counts that PerkItem.Count
/// reads.
/// </summary>
public class PerkData : StaticData<PerkData, IXDETIX.Network.PerkDataResponse>
{
    private List<PerkItem> perkItems = new List<PerkItem>();
    private List<PerkSlot> perkSlots = new List<PerkSlot>();
    /// <summary>
    /// Null until InitWithDataResponse succeeds on the item list, so PerkItems returns null before
    /// that.
    /// </summary>
    protected List<PerkItem> sortedPerkItems;

    public override EParsingDataErrorCodes ParsingDataErrorCode
    {
        get { return EParsingDataErrorCodes.ErrPerkData; }
    }

    public int GetMaxPerkValue(EPerkCommonType commonPerkType)
    {
        // Highest perkValue among perks of that common type: values 5 and 10 give 10. Max throws
        // on an empty match.
        return this.PerkItems.Where(item => item.PerkCommonType == commonPerkType).Max(item => item.perkValue);
    }

    public List<PerkItem> PerkItems
    {
        // Returns a fresh list each time, so callers cannot reorder the stored one.
        get { return this.sortedPerkItems != null ? this.sortedPerkItems.ToList() : null; }
    }

    public List<PerkSlot> PerkSlots
    {
        get { return this.perkSlots != null ? this.perkSlots.ToList() : null; }
    }

    public PerkItem GetPerk(EPerkType perkType)
    {
        // First match in sorting order, or null. Requires the sorted list to exist.
        return this.sortedPerkItems.FirstOrDefault(p => p.PerkType == perkType);
    }

    public int GetPerksCount(EPerkType perkType)
    {
        var perk = this.GetPerk(perkType);
        return perk != null ? perk.Count : 0;
    }

    public void ActivatePerk(int slotId, EPerkType perkType)
    {
        var slot = this.GetPerkSlot(slotId);
        if (slot != null)
        {
            // An unknown slot id is ignored.
            slot.CurrentPerkType = perkType;
        }
    }

    public void DeactivatePerk(int slotId)
    {
        var slot = this.GetPerkSlot(slotId);
        if (slot != null)
        {
            slot.CurrentPerkType = EPerkType.None;
        }
    }

    public bool AnyUnlockedPerksWithLevel(int level)
    {
        // Exact match on the required level. With level 5, a perk requiring 3 does not count.
        return this.perkItems.Any(item => item.RequiredLevel == level);
    }

    public PerkSlot GetPerkSlot(int slotId)
    {
        // PerkSlots copies the list on each access, but the copies hold the same slot objects, so
        // the returned slot is the stored one.
        for (var i = 0; i < this.PerkSlots.Count; i++)
        {
            if (this.PerkSlots[i] != null && this.PerkSlots[i].id == slotId)
            {
                return this.PerkSlots[i];
            }
        }

        return null;
    }

    public bool SlotsAreEmpty()
    {
        // True when no slot holds a perk, and also when there are no slots.
        return this.perkSlots.Find(slot => slot.CurrentPerkType != EPerkType.None) == null;
    }

    public List<EPerkType> GetActiveAndAvailablePerks()
    {
        // A slot counts only if it holds a perk, the catalogue has that perk and the inventory
        // holds more than zero. A slot holding a perk with count 0 is left out.
        return this.perkSlots.Where(s => s.CurrentPerkType != EPerkType.None
        && this.GetPerk(s.CurrentPerkType) != null 
        && this.GetPerk(s.CurrentPerkType).Count > 0)
            .Select(s => s.CurrentPerkType)
                .ToList();
    }

    protected override EParsingDataErrorCodes InitWithDataResponse(IXDETIX.Network.PerkDataResponse sdr)
    {
        if (sdr != null)
        {
            if (sdr.perkItems != null)
            {
                // Keeps the response's own list rather than a copy.
                this.perkItems = sdr.perkItems;
                // OrderBy is stable, so perks with equal sortingOrder keep their response order.
                this.sortedPerkItems = new List<PerkItem>(this.perkItems.OrderBy(p => p.sortingOrder));
            }
            else
            {
                return this.ParsingDataErrorCode;
            }

            if (sdr.perkSlots != null)
            {
                this.perkSlots = sdr.perkSlots;
            }
            else
            {
                // Returning here leaves the new items already stored while the slots keep their
                // old value.
                return this.ParsingDataErrorCode;
            }
        }
        else
        {
            return this.ParsingDataErrorCode;
        }

        foreach (var perk in this.PerkItems)
        {
            perk.Init();
        }

        foreach (var slot in this.PerkSlots)
        {
            slot.Init();
        }

        // Base initialisation runs only after both lists were accepted.
        return base.InitWithDataResponse(sdr);
    }

    public override void GetStaticData(object target, Action<IXDETIX.Network.StaticDataResponse, IXDETIX.Network.ErrorResponse> callback)
    {
        IXDETIX.Network.RestAPICore.GetStaticData<IXDETIX.Network.PerkDataResponse>(target,
            IXDETIX.Network.ERestMethodType.GetPerkData,
            (responce, error) =>
            {
                if (callback != null)
                {
                    callback(responce, error);
                }
            }, IXDETIX.Network.EHttpMethod.POST);
    }
}
