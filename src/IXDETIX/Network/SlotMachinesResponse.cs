/*
 * Static-data reply holding the slot machine configurations. ToString reports their count and
 * needs the array set.
 */
using System;

namespace IXDETIX.Network
{
    [Serializable]
    public class SlotMachinesResponse : StaticDataResponse
    {
        public SlotMachineItem[] slotMachineConfigs;

        public override string ToString()
        {
            return string.Format("RatingDataResponse slotMachineConfigs.Count:" + slotMachineConfigs.Length);
        }
    }
}
