/*
 * Serializable record pairing a player decal type with its decal object.
 */
using UnityEngine;
[System.Serializable]
public class PlayerDecalData
{
    public EPlayerDecalType playerDecalType;
    public GameObject decal;
}
