/*
 * Draws one perk slot in a table and reports taps through callbacks that carry the perk type and
 * slot id. Setup stores the slot and perk and sizes and tints the icon. Then, only if PerkData has
 * an item for the perk, it picks a background colour from lock, count and premium state. It also
 * switches between the count and plus button on one side and the required-level label on the
 * other. OnPlusBtnClick and OnCellClick report the values stored by the most recent Setup.
 */
using UnityEngine;
using Extensions;

public class UIPerkTableCellController : CachedMonoBehaviour 
{
	public delegate void OnCellClicked(EPerkType perkType, int slotId);
	public OnCellClicked onCellClickedDelegates = null;

	public delegate void OnPlusBtnClicked(EPerkType perkType);
	public OnPlusBtnClicked onPlusBtnClickedDelegates = null;

	[SerializeField]
	protected UISprite perkIconUISprite = null;

	[SerializeField]
	protected UILabel perkCountUILabel = null;

	[SerializeField]
	protected UIButtonExt plusUIButtonExt = null;

	[SerializeField]
	protected UILabel requiredLevelUILabel = null;

	[SerializeField]
	protected Transform unlockGroupTransform = null;

	[SerializeField]
	protected UISprite bgCellUISprite = null;

	[SerializeField]
	protected UIButtonExt cellContentUIButtonExt = null;

	private EPerkType perkType;
	/// <summary>
	/// The slot id stays -1 until Setup runs, so a click before Setup reports slot -1.
	/// </summary>
	private int slotId = -1;

	[SerializeField]
	protected Vector2 defaultPerkIconSize = Vector3.zero;

	[SerializeField]
	protected Color unlockedPerkIconColor = Color.white;

	[SerializeField]
	protected Color lockedPerkIconColor = Color.white;

	[SerializeField]
	protected Color defaultPerkBgColor = Color.white;

	[SerializeField]
	protected Color defaultRequiredLevelPerkBgColor = Color.white;

	[SerializeField]
	protected Color premiumPerkBgColor = Color.white;

	[SerializeField]
	protected Color premiumRequiredLevelPerkBgColor = Color.white;

	public void Setup( int slotId, EPerkType perkType, int count, bool isUnlocked )
	{
		this.slotId = slotId;
		this.perkType = perkType;
		
		perkIconUISprite.spriteName = ResourcesStrings.GetPerkIconSpriteName(perkType);
		// The size is reset to the configured default before ScaleToFit, so each fit starts from
		// the same box whatever sprite was shown before.
		perkIconUISprite.width = Mathf.FloorToInt(defaultPerkIconSize.x);
		perkIconUISprite.height = Mathf.FloorToInt(defaultPerkIconSize.y);
		perkIconUISprite.ScaleToFit( true );

		perkIconUISprite.color = isUnlocked ? unlockedPerkIconColor : lockedPerkIconColor;

		PerkItem perkItem = GameObjectSingletone<PerkData>.Instance.GetPerk(perkType);

		// When PerkData has no item for this type, the background, labels and buttons keep
		// whatever the previous Setup left.
		if( perkItem != null )
		{
			{

				// Owned, unlocked perks get the normal or premium colour. Locked perks, and
				// unlocked perks with a count of 0, get the required-level variant. For example,
				// unlocked, count 0 and premium gives premiumRequiredLevelPerkBgColor.
				Color bgColor = isUnlocked && count > 0 ? (perkItem.isPremium ? premiumPerkBgColor : defaultPerkBgColor) : (perkItem.isPremium ? premiumRequiredLevelPerkBgColor : defaultRequiredLevelPerkBgColor);
				bgCellUISprite.color = bgColor;
				cellContentUIButtonExt.defaultColor = cellContentUIButtonExt.hover = bgColor;
				// Subtracting Color.gray darkens each channel by 0.5 but also takes 1 from alpha,
				// so alpha is set back to fully opaque.
				cellContentUIButtonExt.pressed = bgColor - Color.gray;
				cellContentUIButtonExt.pressed.a = 1f;

				if ( isUnlocked )
				{
					NGUITools.SetActive (requiredLevelUILabel.cachedGameObject, false);

					NGUITools.SetActive(plusUIButtonExt.gameObject, true);
					NGUITools.SetActive(perkCountUILabel.cachedGameObject, true);
					perkCountUILabel.InitializeLabelWithTextSafely(string.Format("x{0}", count));

					// The unlock group appears only when at least one of the perk is owned.
					if( count == 0 )
					{
						NGUITools.SetActive (unlockGroupTransform.gameObject, false);
					} 
					else 
					{
						NGUITools.SetActive (unlockGroupTransform.gameObject, true);
					}

				} 
				else 
				{
					NGUITools.SetActive(plusUIButtonExt.gameObject, false);
					NGUITools.SetActive(perkCountUILabel.cachedGameObject, false);
					NGUITools.SetActive (unlockGroupTransform.gameObject, false);

					NGUITools.SetActive (requiredLevelUILabel.cachedGameObject, true);
					// The required level is placed into the localized format string at index {0}.
					requiredLevelUILabel.InitializeLabelWithTextSafely( string.Format (GameStrings.GetLocalizedString(GameStrings.PerkBuyAV_RequiredLevel), perkItem.RequiredLevel));
				}
			}

		}

	}

	public void OnPlusBtnClick()
	{
		if( onPlusBtnClickedDelegates != null )
		{
			onPlusBtnClickedDelegates( perkType );
		}
	}

	public void OnCellClick()
	{
		if( onCellClickedDelegates != null )
		{
			onCellClickedDelegates( perkType, slotId );
		}
	}

}
