/*
 * Shows a purchase alert for a perk pack: the perk's icon, its description, the pack size and a
 * premium marker, with the pack's price and currency icon on the confirmation button. ShowAlert
 * looks up the perk and its shop item and passes them to the alert factory with the prefab path.
 * Show then fills the widgets.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIPerkBuyAlertView : UIAlertViewControllerBase
{
	#region Fields
	[SerializeField] protected UISprite perkIconUISprite;
	[SerializeField] protected UISprite perkIconBgUISprite;
	[SerializeField] protected UILabel perkDescriptionUILabel;
	[SerializeField] protected UILabel perkCountUILabel;
	[SerializeField] protected Transform premiumGroupTransform;

	/// <summary>
	/// Background tints for the icon, one for ordinary perks and one for premium perks.
	/// </summary>
	[SerializeField] protected Color defaultColor = Color.white;
	[SerializeField] protected Color premiumColor = Color.white;
	#endregion
	
	public void Show(string alertTitleString, string alertMessageString, ShopItem perkPack, string perkIconSpriteName, bool isPremium)
	{
        perkDescriptionUILabel.InitializeLabelWithTextSafely(alertMessageString);
		perkIconUISprite.spriteName = perkIconSpriteName;
		perkIconUISprite.MakePixelPerfect();

		// Premium perks get premiumColor and show the premium group. Other perks get defaultColor,
		// and the group is hidden.
		perkIconBgUISprite.color = isPremium? premiumColor : defaultColor;
		NGUITools.SetActive(premiumGroupTransform.gameObject, isPremium);
		perkCountUILabel.InitializeLabelWithTextSafely(perkPack.Reward.RewardEntityCount.ToString());
			
		// The price text and the money-type sprite name become the button's title and icon.
		KeyValuePair<string, string> confirmationBtnTitleIconPair = new KeyValuePair<string, string>(perkPack.Price.ToString(), ResourcesStrings.GetMoneyIconSpriteName(perkPack.MoneyType));
		Show(alertTitleString, confirmationBtnTitleIconPair);
	}

	public static void ShowAlert(EPerkType perkType, GameObject alertEventsTarget, string alertCallbackMethod)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		
		PerkItem item = GameObjectSingletone<PerkData>.Instance.GetPerk(perkType);
		
		// If no perk exists for the type, nothing is handed to the factory.
		if(item != null)
		{
			string alertTitleString = GameStrings.GetLocalizedPerkTitle(perkType);
			
			string alertMessageString = GameStrings.GetLocalizedPerkDescription(perkType);
			
			// The shop item is looked up by the perk type's integer value.
			ShopItem shopItem = GameObjectSingletone<PerkShopData>.Instance.GetSufficientShopItem((int)perkType);
			
			string iconSpriteName = ResourcesStrings.GetPerkIconSpriteName(perkType);
			
			bool isPremium = item.IsPremium;
			
			object[] parameters = new object[] {alertTitleString, alertMessageString, shopItem, iconSpriteName, isPremium}; 
			UIAlertViewFactory.Instance.ShowAlertGeneric<UIPerkBuyAlertView>(parameters, alertEventsTarget, alertCallbackMethod, null, "Prefabs/UI/AlertViews/UIPerkBuyAlertView", true, false, "buyperk");
		}
	}
}
