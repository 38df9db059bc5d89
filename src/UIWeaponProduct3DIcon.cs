using UnityEngine;

/// <summary>
/// The 3D preview of a weapon shop cell: anchored to its cell, it holds the weapon's model
/// (a PrefabInstance among its children).
/// </summary>
public class UIWeaponProduct3DIcon : MonoBehaviour
{
}
