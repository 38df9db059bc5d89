/*
 * Serializable static-data response that holds the perk slots and perk items in two lists starting
 * empty. Its ToString includes both counts.
 */
using System;
using System.Collections.Generic;

namespace IXDETIX.Network
{
    [Serializable]
    public class PerkDataResponse : StaticDataResponse
    {
        public List<PerkSlot> perkSlots = new List<PerkSlot>();
        public List<PerkItem> perkItems = new List<PerkItem>();

        public PerkDataResponse()
        {
        }

        public override string ToString()
        {
            return string.Format("PerkDataResponse perkSlots.Count:{0} perkItems.Count:{1}", this.perkSlots.Count, this.perkItems.Count);
        }
    }
}
