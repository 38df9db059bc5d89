/*
 * Shows a perk's in-game icon. The sprite is reset to the configured default size before it is
 * scaled to fit.
 */
using UnityEngine;

public class HumanPlayerPerkCellUIController : CachedMonoBehaviour
{
    #region Variables

    [SerializeField] protected UISprite perkIconUISprite;
    [SerializeField] protected Vector2 defaultPerkItemSize = Vector2.zero;

    #endregion


    #region Public Methods

    public void Setup(EPerkType perkType)
    {
        perkIconUISprite.spriteName = ResourcesStrings.GetPerkGameUIIconSpriteName(perkType);

        // FloorToInt drops fractions, e.g. a size of 63.9 becomes 63.
        perkIconUISprite.width = Mathf.FloorToInt(defaultPerkItemSize.x);
        perkIconUISprite.height = Mathf.FloorToInt(defaultPerkItemSize.y);
        perkIconUISprite.ScaleToFit();
    }
    
    #endregion
}
