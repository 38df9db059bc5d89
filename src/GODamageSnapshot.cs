/*
 * Decoded damage event on a game object: server time, goId, amount and an armor bit, read in this
 * fixed order.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GODamageSnapshot : EntitySnapshot
{
    public long serverTime;
    public int goId;
    public float damageValue;
    public bool isArmor;

    public GODamageSnapshot()
    {
        
    }

    public void SetupWithReader(BitBufferReader reader)
    {
        serverTime = reader.getLong();
        goId = reader.getInt();
        damageValue = reader.getFloat();
        isArmor = reader.getBit();
    }
}
