/*
 * Shows a "+amount" money popup with an icon for the money type; copies are cloned from a template
 * placed in the scene.
 */
using UnityEngine;

using Extensions;

public class UIBonusMoney : CachedMonoBehaviour
{
    #region Protected Attributes
    [SerializeField]
    protected UILabel bonusMoneyLabel;

    [SerializeField]
    protected UISprite bonusMoneySprite;
	#endregion

	public static UIBonusMoney InstantiateUIBonusMoney(UIBonusMoney basePrefab)
	{
		// The copy is activated and given the template's parent and local transform, so it appears
		// exactly where the template sits.
		UIBonusMoney bonusMoney = Instantiate(basePrefab.gameObject).GetComponent<UIBonusMoney>();
        NGUITools.SetActive(bonusMoney.gameObject, true);
		bonusMoney.CachedTransform.parent = basePrefab.CachedTransform.parent;
		bonusMoney.CachedTransform.localPosition = basePrefab.CachedTransform.localPosition;
		bonusMoney.CachedTransform.localScale = basePrefab.CachedTransform.localScale;
		bonusMoney.CachedTransform.localEulerAngles = basePrefab.CachedTransform.localEulerAngles;
		
		return bonusMoney;
	}

    public void ShowBonusMoney(EMoneyType moneyType, int amount)
    {
        // An amount of 250 shows as "+250"; negative amounts get both signs, e.g. "+-5".
        bonusMoneyLabel.InitializeLabelWithTextSafely(string.Format("+{0}", amount));
        // The icon is looked up from the money type, so the label and the icon always change
        // together.
        bonusMoneySprite.spriteName = ResourcesStrings.GetMoneyIconSpriteName(moneyType);
    }
}
