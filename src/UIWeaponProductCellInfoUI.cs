/*
 * Holds public references to a weapon product cell's name label, sprites, icon widget, and
 * required-level and no-ads groups; it has no logic of its own.
 */
using UnityEngine;

public class UIWeaponProductCellInfoUI : MonoBehaviour
{
	public UILabel weaponNameLabel;

    public UISprite signSprite;

	public UIIconTitleWidget weaponIcontitleWidget;

	public UISprite selectedFrameSprite;

    // Group for required Level
	public Transform requiredLvlGroupTransform;

	public UILabel requiredLvlTitleUILabel;

	public Transform noAdsGroupTransform;

	public UILabel noAdsTitleUILabel;
}
