/*
 * Holds slot machine configurations loaded as static data and sends spin requests. GetStaticData
 * fetches the configs through RestAPICore, InitWithDataResponse stores the array and then runs the
 * base initialization, and GetLobbySlotMachine afterward finds the machine whose id matches a
 * globals value.
 */
using System;
using System.Linq;
using IXDETIX.Network;
using UnityEngine;

[Serializable]
public class SlotMachineItem
{
    public int id;
    public string name;
    public EntityItem[] spinPrice;
    public EntityItem[] respinPrice;
    public SlotItem[] slots;

    [Serializable]
    public class SlotItem
    {
        public int slotMachineId;
        public int slotNumber;
        public int slotWeight;
        public EntityItem[] rewards;
    }
}

public class SlotMachinesData : StaticData<SlotMachinesData, SlotMachinesResponse>
{
    SlotMachineItem[] slotMachineItems;

    public SlotMachineItem GetLobbySlotMachine()
    {
        // Returns null when no loaded machine has the id stored under EGlobalKeys.idMachine1.
        return slotMachineItems.FirstOrDefault(s => s.id == GameObjectSingletone<GlobalsData>.Instance.GetGlobalsItemValueInt(EGlobalKeys.idMachine1));
    }

    /// <summary>
    /// The callback receives the slot that came up, or null when the response is null.
    /// </summary>
    public void SpinSlotMachine(SlotMachineItem slotMachine, bool respin, Action<SlotMachineItem.SlotItem> callback)
    {
        RestAPICore.SpinSlotMachine(this, slotMachine.id, respin, (response, errorResponse) =>
        {
            SlotMachineItem.SlotItem slotItem = null;

            if (response != null)
            {
                slotItem = response.slot;
            }

            callback.SafeInvoke(slotItem);
        });
    }

    protected override EParsingDataErrorCodes InitWithDataResponse(SlotMachinesResponse sdr)
    {
        slotMachineItems = sdr.slotMachineConfigs;
        return base.InitWithDataResponse(sdr);
    }
    
    public override void GetStaticData(object target, Action<StaticDataResponse, ErrorResponse> callback)
    {
        RestAPICore.GetStaticData<SlotMachinesResponse>(target, ERestMethodType.GetSlotMachinesData, (response, error) =>
        {
            callback?.Invoke(response, error);
        });
    }
}
