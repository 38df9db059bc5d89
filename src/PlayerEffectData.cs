/*
 * Serializable record pairing an effect index with its particle system.
 */
using UnityEngine;
[System.Serializable]
public class PlayerEffectData
{
    public int effectIndex;
    public ParticleSystem effectParticleSystem;
}
