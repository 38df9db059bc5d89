/*
 * Decodes a player's ability-control snapshot from a bit stream, optionally as a delta against an
 * acknowledged snapshot. With a base snapshot, the four slot entries are first taken from it, and
 * then only the slots flagged as changed are overwritten.
 */
using UnityEngine;

public class AbilityStatesSnapshot : EntitySnapshot
{
    public bool blockMove = false;
    public bool blockStickRotation;

    public bool blockShoot;
    public bool blockAbilities;

    public AbilityStateSnapshot[] abilityStateSnapshots = new AbilityStateSnapshot[4];

    /// <summary>
    /// Read order must match the writer: four flag bits (move, stick rotation, abilities, shoot),
    /// then per slot a change bit, a 2-bit state, and a long server time only when the state is
    /// Cooldown.
    /// </summary>
    public void SetupWithReader(BitBufferReader reader, Snapshot ackSnapshot = null)
    {
        //is delta
        if (ackSnapshot != null)
        {
            for (int j = 0; j < 4; j++)
            {
                abilityStateSnapshots[j] = ackSnapshot.abilitiesStateSnapshot.abilityStateSnapshots[j];
            }
        }

        blockMove = reader.getBit();

        blockStickRotation = reader.getBit();

        blockAbilities = reader.getBit();
        blockShoot = reader.getBit();

        for (int j = 0; j < 4; j++)
        {
            bool hasChange = reader.getBit();
            if (hasChange)
            {
                abilityStateSnapshots[j].state = (EAbilityControlState)reader.getBits(2);
                if (abilityStateSnapshots[j].state == EAbilityControlState.Cooldown)
                {
                    abilityStateSnapshots[j].serverTime = reader.getLong();
                }
            }
        }
    }
}
