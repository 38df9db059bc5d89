/*
 * Serializable pair of a weapon transform and its default position, starting at zero.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponAnimationData1
{
    public Transform weaponTransform;
    public Vector3 defaultWeaponPosition = Vector3.zero;
}
