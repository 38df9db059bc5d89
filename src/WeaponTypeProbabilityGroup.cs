/*
 * Serializable, non-generic probability group over weapon types.
 */
using System;

[Serializable]
public class WeaponTypeProbabilityGroup : ProbabilityGroup<EWeaponType>
{
    public WeaponTypeProbabilityGroup()
    {
    }
}
