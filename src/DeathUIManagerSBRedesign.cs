/*
 * Serializable holder for two float Y offsets, 0 and -484, with no behavior.
 */
using Debug = UnityEngine.Debug;

using System;
using UnityEngine;

[System.Serializable]
public class DeathUIManagerSBRedesign
{
    public float bottomBannerRespawnBtnAnchorOffsetY = 0;
    public float defaultRespawnBtnAnchorOffsetY = -484f;
}
