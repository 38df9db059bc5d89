/*
 * Configures one shop purchase popup in one of five modes: a shop offer, or a lootbox being
 * bought, started, sped up or requested to open. SetupOfferAlert or SetupLootboxAlert fills
 * labels, icons and callbacks first. Each then ends in SetupAlertViewElements, which records the
 * mode and switches roots, buttons, the message label and the bottom panel height to match it. For
 * lootboxes, SetupLootboxAlertSettings splits perk rarities into a guaranteed group and a chance
 * group, and SetupPerkCardsRarityColors fills the rows of each group. While the ChestOpen or
 * ShowPresent tutorial is unfinished, the start and speed-up modes hide the close button and show
 * delayed hints, and OnDiscardButton ignores discards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UGUIAlertShopPurchase : UGUIAlertBase
{
	/// <summary>
	/// Written only by SetupAlertViewElements at the end of each setup call, so it holds the mode
	/// of the most recent setup.
	/// </summary>
	public EShopAlertType CurrentShopAlertType
	{
		get; private set;
	}

	/// <summary>
	/// Filled from alertData.Callback in the LOOTBOX_OPEN_SPEED_UP mode and handed to currentAction
	/// by OnSpeedUpAlertButton.
	/// </summary>
	public Action SpeedUpAction;

	[SerializeField]
	private Text containsTextLabel;
	[SerializeField]
	private Text probabilityTextLabel;
	[SerializeField]
	private RectTransform downPanelRect;

	[Header("Lootboxes settings")]
	[SerializeField]
	private GameObject lootboxesRoot;
	[SerializeField]
	private Text lootboxMessage;
	[SerializeField]
	private Image lootboxTimerImage;
	[SerializeField]
	private PerkRareUIData[] perksRaresColors;
	/// <summary>
	/// Rows for rarities whose drop percent is exactly 100; SetupPerkCardsRarityColors indexes
	/// these rows without a bounds check, so the array needs a row for each rarity placed in it, up
	/// to three.
	/// </summary>
	[SerializeField]
	private ChanceAndRarityPair[] containsRarityGroup;
	/// <summary>
	/// Rows for rarities whose drop percent is above 0 and below 100, with the same row-count
	/// requirement as containsRarityGroup.
	/// </summary>
	[SerializeField]
	private ChanceAndRarityPair[] probabilityRarityGroup;

	/// <summary>
	/// Panel height used when the lootbox message label is hidden; downPanelExtendedSize is used
	/// when it is shown.
	/// </summary>
	[SerializeField]
	private int downPanelNormalSize = 200;
	[SerializeField]
	private int downPanelExtendedSize = 275;

	[Header("Offer settings")]
	[SerializeField]
	private GameObject offersRoot;
	[SerializeField]
	private Text offerText;

	[Header("Buttons settings")]
	[SerializeField]
	private GameObject startButton;
	[SerializeField]
	private Text startButtonText;
	[SerializeField]
	private Text startButtonTimerText;
	[Space(10)]

	[SerializeField]
	private GameObject buyButton;
	[SerializeField]
	private Text buyButtonText;
	[SerializeField]
	private Image buyButtonImage;
	[Space(10)]
	[SerializeField]
	private GameObject openButton;
	[SerializeField]
	private Text openButtonText;
	[SerializeField]
	private Image openButtonImage;
	[SerializeField]
	private Text openButtonCostText;
	[Space(10)]
	[SerializeField]
	private Button speedUpButton;
	[SerializeField]
	private Text speedUpButtonText;

	/// <summary>
	/// Handles kept so that a repeated setup stops a still-pending hint coroutine before starting a
	/// new one.
	/// </summary>
	private Coroutine tutorShowBeginLootboxHintCoroutine = null;
	private Coroutine tutorShowSpeedUpLootboxHintCoroutine = null;

	public void SetupOfferAlert(Camera targetCamera, ShopItem shopItem, Action confirmCallback)
	{
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0;

		ConfirmAction = confirmCallback;

		titleTextLabel.InitializeLabelWithTextSafely(GameStrings.GetShopItemTitleKey(shopItem.Id));
		containsTextLabel.InitializeLabelWithTextSafely(GameStrings.Offer_ContainsTitle);
		alertImage.sprite = SpritesData.Instance.GetShopSprite(ResourcesStrings.GetShopItemSpriteName(shopItem.Id));
		offerText.InitializeLabelWithTextSafely(GameStrings.GetOfferDescriptionContainsKey(shopItem.Id));

		// Only soft and hard money get a currency icon (sprite variant 1); for any other money
		// type the icon is hidden and only the store price label is shown.
		if (shopItem.MoneyType == EMoneyType.SOFT || shopItem.MoneyType == EMoneyType.HARD)
		{
			buyButtonImage.gameObject.SetActive(true);
			buyButtonImage.sprite = SpritesData.Instance.GetSpriteByName(ResourcesStrings.GetMoneyIconSpriteName(shopItem.MoneyType, 1));
		}
		else
		{
			buyButtonImage.gameObject.SetActive(false);
		}

		buyButtonText.InitializeLabelWithTextSafely(shopItem.StoreData.storePriceLabel, false);

		SetupAlertViewElements(EShopAlertType.OFFER);
	}

	public void SetupLootboxAlert(Camera targetCamera, EShopAlertType shopAlertType, LootboxItem lootboxItem, Action confirmCallback, LootboxAlertData alertData = null)
	{
		SetupLootboxAlertSettings(targetCamera, lootboxItem, confirmCallback);

		// Clears any tutorial selection, mentor and finger left on screen, so the hints this alert
		// starts are the only ones shown.
		if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ChestOpen) == ETutorialState.IN_PROGRESS ||
			GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ShowPresent) == ETutorialState.IN_PROGRESS)
		{
			TutorialUIManager.Instance.UnselectCurrentUIElements(true);
			TutorialUIManager.Instance.HideMentor();
			TutorialUIManager.Instance.HideFingerTouch();            
		}

		switch (shopAlertType)
		{
			case EShopAlertType.LOOTBOX_BUY:
				// This case, LOOTBOX_OPEN_SPEED_UP and LOOTBOX_OPEN_REQUEST all read alertData, so
				// callers must pass it for these modes; only LOOTBOX_START_OPEN works without it.
				buyButtonText.text = alertData.Cost.ToString();
				buyButtonImage.sprite = SpritesData.Instance.GetSpriteByName(ResourcesStrings.GetMoneyIconSpriteName(alertData.MoneyType, 0));
				break;
			case EShopAlertType.LOOTBOX_START_OPEN:
                // Minutes are converted to seconds before formatting, e.g. 180 minutes gives 10800
                // seconds.
                string time = StringTools.FloatTimeToHoursFormat(lootboxItem.minutesToOpen * 60, GameStrings.GetLocalizedHour());
                startButtonText.InitializeLabelWithTextSafely(GameStrings.LootboxStartOpenAV_StartOpenBtn_Title, true, new StringParam("0", time));

                if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ChestOpen) == ETutorialState.IN_PROGRESS)
                {
                    if (tutorShowBeginLootboxHintCoroutine != null)
                    {
                        StopCoroutine(tutorShowBeginLootboxHintCoroutine);
                    }
                    // The close button is hidden so the player cannot leave this tutorial step
                    // until the hint's button is used.
                    tutorShowBeginLootboxHintCoroutine = StartCoroutine(TutorShowBeginLootboxHintCoroutine(targetCamera));
                    CloseButton.gameObject.SetActive(false);
                }
                break;
			case EShopAlertType.LOOTBOX_OPEN_SPEED_UP:
				SpeedUpAction = alertData.Callback;
				// Counts down from the slot's SwitchCountdownSeconds into lootboxMessage; the
				// callback hides the speed-up button and, during ShowPresent, points the finger at
				// the open button.
				StartCoroutine(UpdateTimerCoroutine(alertData.SlotItem.SwitchCountdownSeconds, lootboxMessage, () => {
					speedUpButton.gameObject.SetActive(false); 
					if(GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ShowPresent) == ETutorialState.IN_PROGRESS)
					{
						TutorialUIManager.Instance.ShowFingerTouch(targetCamera, openButton.transform, EPivot.Center);
					}
				}));
				openButtonText.InitializeLabelWithTextSafely(GameStrings.LootboxSpeedUpAV_MoneyOpenBtn_Title);
				// The literal 30 fills parameter 0 of the ad speed-up button title.
				speedUpButtonText.InitializeLabelWithTextSafely(GameStrings.LootboxSpeedUpAV_AdSpeedUpBtn_Title, true, new StringParam("0", "30"));
				// A HARD money type picks the hard currency icon key and any other type the soft
				// one; the key is a format string completed with 0.
				string moneyTypeCurrencyIconKey = alertData.MoneyType == EMoneyType.HARD ? ResourcesStrings.IngameHardCurrencyIcnSpriteName : ResourcesStrings.IngameSoftCurrencyIcnSpriteName;
				openButtonImage.sprite = SpritesData.Instance.GetSpriteByName(string.Format(moneyTypeCurrencyIconKey, 0));
				openButtonCostText.InitializeLabelWithTextSafely(StringTools.IntMoneyToString(alertData.Cost), false);

				if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ShowPresent) == ETutorialState.IN_PROGRESS)
				{
					if (tutorShowSpeedUpLootboxHintCoroutine != null)
					{
						StopCoroutine(tutorShowSpeedUpLootboxHintCoroutine);
					}
					tutorShowSpeedUpLootboxHintCoroutine = StartCoroutine(TutorShowSpeedUpLootboxHintCoroutine(targetCamera));
					CloseButton.gameObject.SetActive(false);
					// The speed-up button is disabled as well, which leaves the open button as the
					// only way forward during ShowPresent.
					speedUpButton.interactable = false;
				}

				break;
			case EShopAlertType.LOOTBOX_OPEN_REQUEST:
				openButtonText.InitializeLabelWithTextSafely(GameStrings.LootboxSpeedUpAV_MoneyOpenBtn_Title);
				lootboxMessage.InitializeLabelWithTextSafely(GameStrings.LootboxOpenOtherAV_Description);
				// Reuses the variable declared in the speed-up case, because all switch sections
				// share one scope.
				moneyTypeCurrencyIconKey = alertData.MoneyType == EMoneyType.HARD ? ResourcesStrings.IngameHardCurrencyIcnSpriteName : ResourcesStrings.IngameSoftCurrencyIcnSpriteName;
				openButtonImage.sprite = SpritesData.Instance.GetSpriteByName(string.Format(moneyTypeCurrencyIconKey, 0));
				openButtonCostText.InitializeLabelWithTextSafely(StringTools.IntMoneyToString(alertData.Cost), false);
				break;
		}

		// Runs after the mode-specific setup, so the visibility and panel size it sets apply to
		// the labels already filled in.
		SetupAlertViewElements(shopAlertType);
	}

	/// <summary>
	/// Discards pass to the base only when both ShowPresent and ChestOpen are COMPLETE; in any
	/// other state of either tutorial the call does nothing.
	/// </summary>
	public override void OnDiscardButton()
	{
		if (GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ShowPresent) == ETutorialState.COMPLETE &&
			GameObjectSingletone<TutorialData>.Instance.GetTutorialState(ETutorialType.ChestOpen) == ETutorialState.COMPLETE)
		{
			base.OnDiscardButton();
			return;
		}        
	}

	/// <summary>
	/// Waits half a second, then places the finger at the start button's screen position, converted
	/// from world space through targetCamera, and shows mentor hint 2 anchored top-left.
	/// </summary>
	IEnumerator TutorShowBeginLootboxHintCoroutine(Camera targetCamera)
	{
		yield return new WaitForSeconds(0.5f);
		TutorialUIManager.Instance.Setup();
        TutorialUIManager.Instance.ShowFingerTouch(targetCamera.WorldToScreenPoint(startButton.transform.position), EPivot.Center);
		TutorialUIManager.Instance.ShowMentorWithTutorialAnchor(GameStrings.Tutor_MentorMessage_Chest_Hint_2, EPivot.Center, TutorialUIManager.Instance.mentorTopLeft);        
	}

	/// <summary>
	/// Works the same way as the begin hint, but points at the open button and shows mentor hint 4.
	/// </summary>
	IEnumerator TutorShowSpeedUpLootboxHintCoroutine(Camera targetCamera)
	{
		yield return new WaitForSeconds(0.5f);
		TutorialUIManager.Instance.Setup();
		TutorialUIManager.Instance.ShowFingerTouch(targetCamera.WorldToScreenPoint(openButton.transform.position), EPivot.Center);
		TutorialUIManager.Instance.ShowMentorWithTutorialAnchor(GameStrings.Tutor_MentorMessage_Chest_Hint_4, EPivot.Center, TutorialUIManager.Instance.mentorTopLeft);

	}

	/// <summary>
	/// Hides the alert and records SpeedUpAction as currentAction, so the speed-up callback is the
	/// action tied to this close.
	/// </summary>
	public void OnSpeedUpAlertButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick, 0.0f);
		HideAlert();
		currentAction = SpeedUpAction;
	}

	/// <summary>
	/// Handles the setup steps shared by every lootbox mode. A null lootboxItem skips all lootbox
	/// content, which leaves the title, image and rarity rows as an earlier setup left them.
	/// </summary>
	private void SetupLootboxAlertSettings(Camera targetCamera, LootboxItem lootboxItem, Action confirmCallback)
	{
		this.canvas.worldCamera = targetCamera;
		this.canvas.planeDistance = 0;

		ConfirmAction = confirmCallback;
		if (lootboxItem != null)
		{
			titleTextLabel.InitializeLabelWithTextSafely(GameStrings.GetLootboxTitleKey(lootboxItem.boxId));
			containsTextLabel.InitializeLabelWithTextSafely(GameStrings.Offer_ContainsTitle);
			probabilityTextLabel.InitializeLabelWithTextSafely(GameStrings.LootboxBuyAV_ProbabilityGroup);
			alertImage.sprite = SpritesData.Instance.GetLootboxSprite(ResourcesStrings.GetLootboxSpriteName(lootboxItem.boxId));

			// One dictionary serves both groups and is cleared between them. Example: Common 100,
			// Rare 30, Legend 0 puts COMMON in the contains rows and RARE in the probability rows,
			// and shows Legend in neither.
			Dictionary<EPerkRare, int> perkRareAndCounts = new Dictionary<EPerkRare, int>();
			if (lootboxItem.CommonDropPercent == 100)
			{
				perkRareAndCounts[EPerkRare.COMMON] = lootboxItem.CommonPerksCount;
			}
			if (lootboxItem.RareDropPercent == 100)
			{
				perkRareAndCounts[EPerkRare.RARE] = lootboxItem.RarePerksCount;
			}
			if (lootboxItem.LegendDropPercent == 100)
			{
				perkRareAndCounts[EPerkRare.LEGEND] = lootboxItem.LegendPerksCount;
			}
			SetupPerkCardsRarityColors(perkRareAndCounts, containsRarityGroup);
            
            perkRareAndCounts.Clear();
			if (0 < lootboxItem.CommonDropPercent && lootboxItem.CommonDropPercent < 100)
			{
				perkRareAndCounts[EPerkRare.COMMON] = lootboxItem.CommonPerksCount;
			}
			if (0 < lootboxItem.RareDropPercent && lootboxItem.RareDropPercent < 100)
			{
				perkRareAndCounts[EPerkRare.RARE] = lootboxItem.RarePerksCount;
			}
			if (0 < lootboxItem.LegendDropPercent && lootboxItem.LegendDropPercent < 100)
			{
				perkRareAndCounts[EPerkRare.LEGEND] = lootboxItem.LegendPerksCount;
			}
			SetupPerkCardsRarityColors(perkRareAndCounts, probabilityRarityGroup);
		}
	}

    private void SetupAlertViewElements(EShopAlertType shopAlertType)
    {
        CurrentShopAlertType = shopAlertType;
        // The message label, and with it the taller panel, appears only in the speed-up and
        // open-request modes.
        bool enableLootboxMessageLabel = shopAlertType == EShopAlertType.LOOTBOX_OPEN_SPEED_UP || shopAlertType == EShopAlertType.LOOTBOX_OPEN_REQUEST;
        lootboxMessage.gameObject.SetActive(enableLootboxMessageLabel);
        var downPanelRectCurrentSize = downPanelRect.sizeDelta;
        downPanelRectCurrentSize.y = enableLootboxMessageLabel ? downPanelExtendedSize : downPanelNormalSize;
        downPanelRect.sizeDelta = downPanelRectCurrentSize;

        // The offer root and the lootbox root are never shown together.
        bool isOfferAlertShow = shopAlertType == EShopAlertType.OFFER;

        lootboxesRoot.SetActive(!isOfferAlertShow);
        offersRoot.SetActive(isOfferAlertShow);

        // misc
        lootboxTimerImage.gameObject.SetActive(shopAlertType == EShopAlertType.LOOTBOX_OPEN_SPEED_UP);

        // buttons
        // upper line
        startButton.SetActive(shopAlertType == EShopAlertType.LOOTBOX_START_OPEN);

        //lower line
        buyButton.SetActive(shopAlertType == EShopAlertType.LOOTBOX_BUY || shopAlertType == EShopAlertType.OFFER);
        openButton.SetActive(shopAlertType == EShopAlertType.LOOTBOX_OPEN_SPEED_UP || shopAlertType == EShopAlertType.LOOTBOX_OPEN_REQUEST);

        // under-line
        speedUpButton.gameObject.SetActive(shopAlertType == EShopAlertType.LOOTBOX_OPEN_SPEED_UP);
    }

	/// <summary>
	/// Fills row i of pairs for each dictionary entry, in enumeration order. Each row gets "x" plus
	/// the perk count and the localized rarity title. Its colours come from the first
	/// perksRaresColors entry with the same rarity, or stay white if there is none. RarityOutline
	/// may be null and is skipped then, but ChanceOutline is always written.
	/// </summary>
	protected void SetupPerkCardsRarityColors(Dictionary<EPerkRare, int> perksCount, ChanceAndRarityPair[] pairs)
	{
		int i = 0;
		foreach (KeyValuePair<EPerkRare, int> item in perksCount)
		{
			pairs[i].RootObject.SetActive(true);
			pairs[i].ChanceLabel.InitializeLabelWithTextSafely(string.Format("x{0}", item.Value), false);
			pairs[i].RarityLabel.InitializeLabelWithTextSafely(GameStrings.GetPerkRareTitleKey(item.Key));
			Color color = Color.white;
			Color colorForEffect = Color.white;

			int count = perksRaresColors.Length;
			for (int j = 0; j < count; j++)
			{
				if (perksRaresColors[j].perkRare == item.Key)
				{
					color = perksRaresColors[j].textColor;
					colorForEffect = perksRaresColors[j].effectColor;
					break;
				}
			}

			pairs[i].ChanceLabel.color = color;
			pairs[i].ChanceOutline.effectColor = colorForEffect;
			pairs[i].RarityLabel.color = color;
			if (pairs[i].RarityOutline != null)
			{
				pairs[i].RarityOutline.effectColor = colorForEffect;
			}
			i++;
		}

		// Hides the rows left unused, e.g. one entry with three rows hides rows 1 and 2.
		for (int hiddenIndex = i; hiddenIndex < pairs.Length; hiddenIndex++)
		{
			pairs[hiddenIndex].RootObject.SetActive(false);			
		}
	}

	/// <summary>
	/// Serializable so that arrays of these rows can be assigned in the inspector.
	/// </summary>
	[Serializable]
	public struct ChanceAndRarityPair
	{
		public GameObject RootObject;
		public Text ChanceLabel;
		public Outline ChanceOutline;
		public Text RarityLabel;
		public Outline RarityOutline;
	}
}
