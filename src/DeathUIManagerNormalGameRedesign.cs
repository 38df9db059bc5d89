/*
 * Serializable layout values: respawn button anchor offsets and a scale for listed transforms.
 */
using UnityEngine;

[System.Serializable]
public class DeathUIManagerNormalGameRedesign
{
	public float defaultRespawnBtnAnchorOffsetY = -484f;

	public float bottomBannerRespawnBtnAnchorOffsetY;

	public float scalingForBottomBanner = 0.85f;

	public Transform[] scalingGroupsForBottomBanner;
}
