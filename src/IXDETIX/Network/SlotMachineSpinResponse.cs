/*
 * Reply to a slot machine spin, holding the resulting slot. ToString reads slot.slotNumber, so it
 * needs slot set.
 */
using System;

namespace IXDETIX.Network
{
    [Serializable]
    public class SlotMachineSpinResponse : RestResponse
    {
        public SlotMachineItem.SlotItem slot;

        public override string ToString()
        {
            return string.Format("SlotMachineSpinResponse slot.Number " + slot.slotNumber);
        }
    }
}
