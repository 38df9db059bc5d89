/*
 * A premium offer alert. It runs the base setup with a non-localized confirm label, then fills
 * four bonus rows: money, experience, skin cards and event badges. Each row has a description
 * label and a UnityUICounter.
 */
using System;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertPremium : UGUIAlertBase
{
	[Header("Premium data")]
	[SerializeField]
	protected Text descriptionText;
	[SerializeField]
	protected Text moneySoftDescriptionText;
	[SerializeField]
	protected UnityUICounter moneyUICounter;
	[SerializeField]
	protected Text expDescriptionText;
	[SerializeField]
	protected UnityUICounter expUICounter;
	[SerializeField]
	protected Text skinCardsDescriptionText;
	[SerializeField]
	protected UnityUICounter skinCardsUICounter;
	[SerializeField]
	protected Text eventBadgesDescriptionText;
	[SerializeField]
	protected UnityUICounter eventBadgesUICounter;

	public void SetupAlert(Camera targetCamera, string title, string message, int bonusMoneyCoef, int bonusExpCoef, int bonusSkinCardsCoef, int bonusEventBadges, string confirmLabel, Action confirmCallback)
	{
		// The false flag means confirmLabel is passed to the label without being treated as a
		// localization key.
		base.SetupAlert(targetCamera, title, message, confirmLabel, confirmCallback, false);
		this.descriptionText.InitializeLabelWithTextSafely(message);
		this.moneySoftDescriptionText.InitializeLabelWithTextSafely(GameStrings.Offers_PremiumAV_BonusMoney);
		// Each counter first gets 0 with zero timings and then its bonus value with 0.75. The same
		// pair of calls is used for the other three counters.
		this.moneyUICounter.SetCount(0, 0f, 0f, null);
		this.moneyUICounter.SetCount(bonusMoneyCoef, 0.75f, 0f, null);
		this.expDescriptionText.InitializeLabelWithTextSafely(GameStrings.Offers_PremiumAV_BonusExp);
		this.expUICounter.SetCount(0, 0f, 0f, null);
		this.expUICounter.SetCount(bonusExpCoef, 0.75f, 0f, null);
		this.skinCardsDescriptionText.InitializeLabelWithTextSafely(GameStrings.Offers_PremiumAV_BonusSkinCards);
		this.skinCardsUICounter.SetCount(0, 0f, 0f, null);
		this.skinCardsUICounter.SetCount(bonusSkinCardsCoef, 0.75f, 0f, null);
		this.eventBadgesDescriptionText.InitializeLabelWithTextSafely(GameStrings.Offers_PremiumAV_BonusEventBadges);
		this.eventBadgesUICounter.SetCount(0, 0f, 0f, null);
		this.eventBadgesUICounter.SetCount(bonusEventBadges, 0.75f, 0f, null);
	}
}
