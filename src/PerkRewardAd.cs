/*
 * Serializable pairing of a perk type with a count.
 */
using System;

[Serializable]
public class PerkRewardAd 
{
    public EPerkType perkType;
    public int count;
}
