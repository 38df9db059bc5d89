/*
 * Fills an upgrade alert for one perk: title and description keys, images, card progress, price,
 * and which view groups and labels are visible. PerkCellUIDataController sets the images and card
 * progress and calls back into SetupView or SetupViewMaxLevel. The owned inventory level and the
 * user's level then pick one of four outcomes. Each outcome ends in SetupPerkDescription, which
 * fills one description row per perk parameter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertUpgradePerk : UGUIAlertBase {
	[Header("Upgrade Settings")]
	[SerializeField]
	private UGUIAlertUpgradePerkDescription[] descriptions;
	[SerializeField]
	private Image[] coloredImages;
	[SerializeField]
	private Image backgroundImage;
	[SerializeField]
	private Image iconImage;
	[SerializeField]
	private Text cardsText;
	[SerializeField]
	private Slider cardsSlider;
	[SerializeField]
	private Text levelText;
	[Header("Hide objects")]
	[SerializeField]
	private Text needLevelLabel;
	[SerializeField]
	private Text maximumLevelLabel;
	[SerializeField]
	private GameObject buttonRootObject;
	[SerializeField]
	private GameObject[] baseViewObjects;
	[SerializeField]
	private GameObject[] upgradedViewObjects;
	[SerializeField]
	private GameObject[] maxLevelViewObjects;

	/// <summary>
	/// Outcomes: with no inventory item, descriptions show without upgrade gains; with no perk data
	/// at the owned level, the maximum-level label shows; when the user level is high enough, price
	/// and gains show; otherwise the required level shows, the buttons hide, and gains appear only
	/// if the card slider is full.
	/// </summary>
	public void SetupUpgradePerkAlert(Camera targetCamera, PerkDataItem perkItem, PlayerStatsData playerData, Action callback) {
		canvas.worldCamera = targetCamera;
		canvas.planeDistance = 0;

		var titleKey = GameStrings.GetPerkTitleKey(perkItem.id);
		var descriptionKey = GameStrings.GetPerkDescriptionKey(perkItem.id);

		titleTextLabel.InitializeLabelWithTextSafely(titleKey);
		messageTextLabel.InitializeLabelWithTextSafely(descriptionKey);
		ConfirmAction = callback;

		PerkCellUIDataController.SetupImages(perkItem, backgroundImage, iconImage, coloredImages, StartGlareEffect);
		var isUpgrade = PerkCellUIDataController.SetupPerk(perkItem, cardsText, cardsSlider, levelText, SetupViewMaxLevel, SetupView);

		var invItem   = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.PERK, perkItem.id);
		var currentLvl = 0;
		if (invItem == null) {
			needLevelLabel.gameObject.SetActive(false);
			SetupPerkDescription(perkItem, playerData, false);
			return;
		}
		// The owned level is taken from the inventory item's count.
		currentLvl = (int)invItem.EntityCount;

		var perkUpgradeItem = GameObjectSingletone<PerksData>.Instance.GetPerk(perkItem.id, currentLvl);

		if (perkUpgradeItem == null) {
			maximumLevelLabel.InitializeLabelWithTextSafely(GameStrings.PerkShop_MaximumLevel);
			needLevelLabel.gameObject.SetActive(false);
			maximumLevelLabel.gameObject.SetActive(true);
			SetupPerkDescription(perkItem, playerData, false);
			return;
		}

		var nextLvlPerk = GameObjectSingletone<PerksData>.Instance.GetPerk(perkItem.id, perkItem.lvlPerk + 1);
		// With no next-level perk the price label is left empty.
		confirmButtonLabel.text     = nextLvlPerk != null ? nextLvlPerk.price.ToString() : string.Empty;
		confirmButtonImage.sprite   = SpritesData.Instance.GetMoneyIconSprite(perkItem.CurrencyCode);

		if (UserData.Instance.Level >= perkUpgradeItem.lvl) {
			needLevelLabel.gameObject.SetActive(false);
			maximumLevelLabel.gameObject.SetActive(false);
			SetupPerkDescription(perkItem, playerData, isUpgrade);
			return;
		}

		// Parameter "0" in the need-level text is the level required by perkUpgradeItem.
		var needLevelParams = new[] {
			new StringParam("0", perkUpgradeItem.lvl.ToString())
		};
		needLevelLabel.InitializeLabelWithTextSafely(GameStrings.Common_NeedLevel, needLevelParams);
		needLevelLabel.gameObject.SetActive(true);
		maximumLevelLabel.gameObject.SetActive(false);
		buttonRootObject.SetActive(false);
		// A slider value of 0.99 or more counts as full here.
		SetupPerkDescription(perkItem, playerData, cardsSlider.value >= 0.99f);
	}
		
	/// <summary>
	/// Rows are matched to description parameters by index, and rows past the parameter count or
	/// whose parameter reads NULL are hidden. If the parameter list is null or empty, the method
	/// returns and the rows keep whatever state they had.
	/// </summary>
	private void SetupPerkDescription(PerkDataItem perkItem, PlayerStatsData playerData, bool isUpgrade) {
		var descriptionParams = GameStrings.GetPerkDescriptionParams(perkItem);
		if (descriptionParams == null || descriptionParams.Length == 0) {
			return;
		}
		for (var i = 0; i < descriptions.Length; i++) {
			if (i >= descriptionParams.Length || descriptionParams[i].Trim() == "NULL") {
				descriptions[i].gameObject.SetActive(false);
				continue;
			}
			descriptions[i].Setup(playerData, perkItem, i, isUpgrade);
		}
	}

	private void StartGlareEffect() {
	}

	/// <summary>
	/// Hides the max-level group and shows either the upgraded group or the base group.
	/// </summary>
	private void SetupView(bool isUpgrade) {
		PerkCellUIDataController.EnableObjects(maxLevelViewObjects, false);
		PerkCellUIDataController.EnableObjects(baseViewObjects, !isUpgrade);
		PerkCellUIDataController.EnableObjects(upgradedViewObjects, isUpgrade);
	}

	private void SetupViewMaxLevel() {
		PerkCellUIDataController.EnableObjects(baseViewObjects, false);
		PerkCellUIDataController.EnableObjects(upgradedViewObjects, false);
		PerkCellUIDataController.EnableObjects(maxLevelViewObjects, true);
	}
}
