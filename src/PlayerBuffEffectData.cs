/*
 * Serializable record pairing a buff effect index with its effect prefab.
 */
using UnityEngine;
[System.Serializable]
public class PlayerBuffEffectData
{
    public int effectIndex;
    public GameObject effectPrefab;
}
