/*
 * Bundles a callback, a lootbox slot item, a money type and a cost into one serializable object
 * handed to the lootbox purchase alert.
 */
using System;
using UnityEngine;

[Serializable]
public class LootboxAlertData
{
    public Action Callback;
    public LootboxSlotItem SlotItem;
    public EMoneyType MoneyType;
    public int Cost;
    
    public LootboxAlertData(Action callback, LootboxSlotItem slotItem, EMoneyType moneyType, int cost)
    {
        Callback = callback;
        SlotItem = slotItem;
        MoneyType = moneyType;
        Cost = cost;
    }
}
