using UnityEngine.UI;

using UnityEngine;
using System.Linq;
using Extensions;

public class UIWeaponShopCell : UIGameFestShopCell {
    [SerializeField] protected Transform paramsGroupTransform;
    [SerializeField] protected Text paramsTitleText;
    [SerializeField] protected Text paramsValueText;

    /// <summary>
    /// Fills the cell from the shop item's Id, used for both the icon lookup and the weapon
    /// data lookup, so both must share the same numbering.
    /// </summary>
    protected override void Setup()
    {
        base.Setup();

        cellImageLabel.sprite = SpritesData.Instance.GetWeaponIconSprite(CurrentShopItem.Id);

        WeaponItem weaponData = GameObjectSingletone<WeaponData>.Instance.GetWeapon(CurrentShopItem.Id); 

        paramsTitleText.InitializeLabelWithTextSafely(GameStrings.Heroes_Parameter_Power);
        paramsValueText.InitializeLabelWithTextSafely("" + weaponData.Power);

        // Only the first reward is read; an empty rewards list gives null and the title line then
        // fails.
        IEntityItem item = currentShopItem.rewards.FirstOrDefault(); 

        titleTextLabel.InitializeLabelWithTextSafely(GameStrings.GetWeaponTitleKey(item.GetEntitySubtype()));  
    }
}
