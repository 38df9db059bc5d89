using UnityEngine;

using Extensions;

/// <summary>
/// Small widget that shows bonus currency with its icon.
/// </summary>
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
		// A copy of the scene template is placed under the same parent, with the same position,
		// scale and rotation, so it appears in the template's spot.
		UIBonusMoney tmpUIBonusMoney = Instantiate(basePrefab.gameObject).GetComponent<UIBonusMoney>();
        NGUITools.SetActive(tmpUIBonusMoney.gameObject, true);
		tmpUIBonusMoney.CachedTransform.parent = basePrefab.CachedTransform.parent;
		tmpUIBonusMoney.CachedTransform.localPosition = basePrefab.CachedTransform.localPosition;
		tmpUIBonusMoney.CachedTransform.localScale = basePrefab.CachedTransform.localScale;
		tmpUIBonusMoney.CachedTransform.localEulerAngles = basePrefab.CachedTransform.localEulerAngles;
		
		return tmpUIBonusMoney;
	}

    public void ShowBonusMoney(EMoneyType moneyType, int amount)
    {
        // Shows the amount with a plus sign, such as "+25".
        bonusMoneyLabel.InitializeLabelWithTextSafely(string.Format("+{0}", amount));
        bonusMoneySprite.spriteName = ResourcesStrings.GetMoneyIconSpriteName(moneyType);
    }
}
