/*
 * Runs the lobby slot machine screen. It clones one wheel cell per slot reward around the wheel.
 * It then decides whether a spin is paid with the spin item, earned from a rewarded video or
 * bought at the respin price, and it spins the wheel while the server picks the slot.
 * RotateWheelCoroutine drives all wheel movement through the shared currentRotation and
 * targetRotation fields: it waits for the server callback to set currentReward, steers to the
 * winning cell, adds extra turns and brakes. Confirming the reward alert handles the reward by its
 * type, and closing a cards window may push the skin level-up screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IXDETIX;
using IXDETIX.Network;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class SlotMachineUIManager : ScreenUIManager
{
	#region Inspector variables

	[Header("Main Settings")]
	[SerializeField] private SlotMachineCellController baseWheelCell;
	[SerializeField] private Transform[] wheelTransforms;
	[SerializeField] private Animator animator;
	/// <summary>
	/// rotationStep is 360 divided by this count, so the default of 10 puts a cell every 36
	/// degrees.
	/// </summary>
	[SerializeField] private int cellsCount = 10;
	/// <summary>
	/// Degrees per second at full acceleration, since RotateWheel multiplies it by the frame time
	/// before passing it to Transform.Rotate.
	/// </summary>
	[SerializeField] private float rotationSpeed = 0.75f;
	/// <summary>
	/// Full turns added once the wheel has reached the winning cell; the default of 7 adds 2520
	/// degrees.
	/// </summary>
	[SerializeField] private int turnsNumber = 7;
	/// <summary>
	/// Sets the sign of the cell angles and the opposite sign for the wheel's rotation, so turning
	/// the wheel by a cell's angle brings that cell back to the zero angle.
	/// </summary>
	[SerializeField] private bool clockWiseRotation = true;
	[SerializeField] private bool randomizeFinalPosition;

	[Header("Buttons")]
	[SerializeField] private Button rotateButton;
	[SerializeField] private Button breakButton;
	[SerializeField] private Button exitButton;

	[SerializeField] private Text exitButtonText;
	[SerializeField] private Text breakButtonText;
	[SerializeField] private Text rotateButtonText;
	[SerializeField] private Text rotatePriceText;

	[SerializeField] private GameObject rotateAdsContainer;
	[SerializeField] private GameObject rotatePriceContainer;

	[SerializeField] private GameObject mainPanel;

	#endregion
	#region Network requests

	private float rotationStep;

	private Coroutine rotateCoroutine;

	/// <summary>
	/// The distance for the current phase of RotateWheelCoroutine; at the end of each spin it is
	/// set to 360 minus lastRewardTargetRotation, which the next spin's first two phases measure
	/// against.
	/// </summary>
	private float targetRotation = 360f;
	/// <summary>
	/// The winning cell's placement angle: rotationStep times its zero-based position.
	/// </summary>
	private float lastRewardTargetRotation;
	/// <summary>
	/// Degrees travelled in the current phase; each phase subtracts targetRotation when it ends, so
	/// any overshoot carries over into the next phase.
	/// </summary>
	private float currentRotation;

	private bool rewardedVideoFinished;
	private bool rewardedVideoClosed;
	private List<SlotMachineCellController> cells = new List<SlotMachineCellController>();
	private AdsState adState;
	/// <summary>
	/// The slot number from the server counts from one, so cells are indexed with it minus one.
	/// </summary>
	private int currentRewardIndex;
	/// <summary>
	/// Stays null until the server spin callback sets it, which ends the first, open-ended phase of
	/// RotateWheelCoroutine; it is cleared again after the reward is claimed.
	/// </summary>
	private EntityItem currentReward;
	private SlotMachineItem slotMachine;

	#endregion
	/// <summary>
	/// Animator trigger ids are hashed once and reused with SetTrigger.
	/// </summary>
	private readonly int start = Animator.StringToHash("Start");
	private readonly int stop = Animator.StringToHash("Stop");

	private EAdType videoAdType = EAdType.RewardSlotMachineFSpin;

	protected override void SetupAllEventListners()
	{
		base.SetupAllEventListners();

		CardsModalWindowUIManager.Instance.onCardsClosed += OnCardsClosed;
	}

	protected override void RemoveAllEventListeners()
	{
		base.RemoveAllEventListeners();

		CardsModalWindowUIManager.Instance.onCardsClosed -= OnCardsClosed;
	}

	protected override void DoOnEnable()
	{
		base.DoOnEnable();

		slotMachine = GameObjectSingletone<SlotMachinesData>.Instance.GetLobbySlotMachine();

		TopBarUIManager.Instance.Show();
		TopBarUIManager.Instance.HideSettingsButton();
		TopBarUIManager.Instance.HideTitle();
		TopBarUIManager.Instance.HideBackButton();

		UserProfileUIWidget.Instance.Hide();

		SetupSlotMachine();

		breakButton.onClick.AddListener(BreakButton);
		exitButton.onClick.AddListener(ExitButton);

		exitButton.gameObject.SetActive(true);

		// The label always shows the first respin price's count; it is visible only when neither
		// the spin item nor an ad pays for the spin.
		rotatePriceText.text = slotMachine.respinPrice[0].GetEntityCount().ToString();

		rotateButtonText.InitializeLabelWithTextSafely(GameStrings.SlotMachine_SpinButtonTitle);
		breakButtonText.InitializeLabelWithTextSafely(GameStrings.SlotMachine_BreakButtonTitle);
		exitButtonText.InitializeLabelWithTextSafely(GameStrings.Common_Back);

		DetectSpinButtonState();

	}

	/// <summary>
	/// Hides the spin button and shows it again once the kind of spin is known. A coin spin needs
	/// the first spin price's item in at least its count. Failing that, an ad spin needs requests
	/// left and an ad reward of that item in at least that count; otherwise the spin is a paid
	/// respin. For example, with a price of 1 item and none owned, an ad state at 2 of 3 requests
	/// that offers 1 of that item gives an ad spin.
	/// </summary>
	private void DetectSpinButtonState()
	{
		rotateButton.gameObject.SetActive(false);

		EntityItem spinPriceItem = slotMachine.spinPrice[0];

		InventoryItem invItemSpin = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(spinPriceItem.EntityType, spinPriceItem.GetEntitySubtype());
		bool coinSpin = invItemSpin != null && invItemSpin.GetEntityCount() >= spinPriceItem.GetEntityCount();

		if (!coinSpin)
		{
			GameObjectSingletone<AdsData>.Instance.GetAdState(videoAdType, delegate(AdsState _adState)
			                                    {
				                                    // An ad state with no rewards, a null state, or a
				                                    // CachedGameObject that tests false all fall back to
				                                    // a paid respin.
				                                    if (CachedGameObject && _adState != null && _adState.rewards != null && _adState.rewards.Length > 0)
				                                    {
					                                    adState = _adState;

					                                    bool requestsAvailable = _adState.requests < _adState.maxRequests;
					                                    EventRewardData adsSpinReward = _adState.rewards.FirstOrDefault(r => r.EntityType == spinPriceItem.EntityType &&
						                                    r.GetEntitySubtype() == spinPriceItem.GetEntitySubtype() &&
						                                    r.GetEntityCount() >= spinPriceItem.GetEntityCount());

					                                    bool adsSpin = requestsAvailable && adsSpinReward != null;

					                                    SetupSpinButton(false, adsSpin);
				                                 } 
				                                 else
				                                 {
					                                 SetupSpinButton(false, false);
				                                 }
				                                 });
		}
		else
		{
			SetupSpinButton(true, false);
		}
	}

	/// <summary>
	/// Each call adds another listener that captures both flags; RotateWheelCoroutine and OnDisable
	/// clear all of them.
	/// </summary>
	private void SetupSpinButton(bool coinSpin, bool adsSpin)
	{
		rotateButton.gameObject.SetActive(true);

		rotateAdsContainer.SetActive(adsSpin);
		// The price container shows only for a respin paid at the respin price.
		rotatePriceContainer.SetActive(!coinSpin && !adsSpin);

		rotateButton.onClick.AddListener(() => RotateButton(coinSpin, adsSpin));
	}

	private void OnDisable()
	{
		rotateButton.onClick.RemoveAllListeners();
		breakButton.onClick.RemoveListener(BreakButton);
		exitButton.onClick.RemoveListener(ExitButton);

		// The clones are destroyed and the list replaced, so SetupSlotMachine on the next enable
		// builds the wheel anew.
		foreach (SlotMachineCellController cell in cells)
		{
			Destroy(cell.gameObject);
		}

		cells = new List<SlotMachineCellController>();
		currentReward = null;
	}

	private void SetupSlotMachine()
	{
		// Only the first reward of each slot appears in a cell.
		List<EntityItem> rewards = slotMachine.slots.Select(s => s.rewards[0]).ToList();

		rotateButton.gameObject.SetActive(true);
		breakButton.gameObject.SetActive(false);

		foreach (Transform wheelTransform in wheelTransforms)
		{
			wheelTransform.localEulerAngles = VectorExtensions.vector3zero;
		}

		rotationStep = 360f / cellsCount;

		// Cells are capped at both cellsCount and the number of slots; with 10 cells and 8 slots,
		// the last two positions stay empty.
		for (int i = 0; i < cellsCount && i < rewards.Count; ++i)
		{
			GameObject newCell = Instantiate(baseWheelCell.gameObject, baseWheelCell.transform.parent);
			SlotMachineCellController cellController = newCell.GetComponent<SlotMachineCellController>();
			cellController.SetupCell(rewards[i]);
			cells.Add(cellController);

			newCell.transform.localEulerAngles = new Vector3(0f, 0f, i * rotationStep * (clockWiseRotation ? 1 : -1));

			// Clones copy the template's active state, and the template is switched off below, so
			// each clone is activated explicitly for the next time the screen is enabled.
			newCell.SetActive(true);
		}

		baseWheelCell.gameObject.SetActive(false);

		currentRotation = 0f;
		targetRotation = 0f;
	}

	/// <summary>
	/// An ad spin only starts the video flow; the wheel turns after the ad's reward is claimed. Any
	/// other spin stops a running spin coroutine. It then either sends the player to the
	/// not-enough-money flow, retrying as a paid respin after a purchase, or starts the wheel and
	/// the server spin together.
	/// </summary>
	private void RotateButton(bool coinSpin, bool adsSpin)
	{
		if (slotMachine == null)
		{
			return;
		}

		if (adsSpin)
		{
			TryToShowRewardableVideoAd();
		}
		else
		{
			if (rotateCoroutine != null)
			{
				StopCoroutine(rotateCoroutine);
			}

			EntityItem respinPrice = slotMachine.respinPrice[0];
			EntityItem spinPrice = slotMachine.spinPrice[0];

			// Only a respin priced in currency is checked against the player's money here; a coin
			// spin was already checked against the inventory.
			if (!coinSpin
			    && respinPrice.EntityType == EEntityType.CURRENCY
			    && !UserData.Instance.HasEnoughMoneyFor(respinPrice.GetEntityCount(), (EMoneyType)respinPrice.GetEntitySubtype()))
			{
				ScreensManager.Instance.ActiveScreenManager.OnInAppPurchasedAction = delegate
				{
					RotateButton(false, false);
				};

				ScreensManager.Instance.ActiveScreenManager.ResolveNotEnoughMoney(respinPrice.GetEntityCount(), (EMoneyType)respinPrice.GetEntitySubtype());
			}
			else
			{
				// The wheel starts before the server answers and keeps spinning until the callback
				// below sets currentReward.
				rotateCoroutine = StartCoroutine(RotateWheelCoroutine());

				UILoadingIndicatorFactory.Show(true, true, null);

				// The second argument is true for every spin that is not paid with the spin item.
				GameObjectSingletone<SlotMachinesData>.Instance.SpinSlotMachine(slotMachine, !coinSpin, delegate(SlotMachineItem.SlotItem slot)
				                                        {
					                                        UILoadingIndicatorFactory.Hide();

					                                        currentReward = slot.rewards[0];
					                                        currentRewardIndex = slot.slotNumber;

					                                        // The price paid is taken off the client's inventory: a currency
					                                        // price as money, any other (the spin item) as the item it is.
					                                        EntityItem priceForDecrementing = coinSpin ? spinPrice : respinPrice;

					                                        // Example: a respin costing 50 of a currency calls
					                                        // DecreaseMoney with 50 and refreshes that money
					                                        // count in the top bar; a coin spin costing 1 spin
					                                        // item adds an item with a count of -1.
					                                        if (priceForDecrementing != null && priceForDecrementing.EntityType == EEntityType.CURRENCY)
					                                        {
						                                GameObjectSingletone<InventoryData>.Instance.DecreaseMoney((EMoneyType)priceForDecrementing.GetEntitySubtype(), (int)priceForDecrementing.EntityCount);
						                                TopBarUIManager.Instance.UpdateMoneyCount(true, (EMoneyType)priceForDecrementing.GetEntitySubtype());
					                                    }
					                                    else if (priceForDecrementing != null)
					                                    {
						                                    GameObjectSingletone<InventoryData>.Instance.AddItems(new List<InventoryItem> { new InventoryItem(priceForDecrementing.EntityType, priceForDecrementing.GetEntitySubtype(), -priceForDecrementing.GetEntityCount()) });
					                                    }

					                                    List<InventoryItem> rewardItems = new List<InventoryItem>
					                                    {
						                                    new InventoryItem(
							                                    currentReward.EntityType,
							                                    currentReward.GetEntitySubtype(),
							                                    currentReward.GetEntityCount()
						                                    )
					                                    };

					                                    // The reward enters the inventory here, before the
					                                    // wheel stops; OnRewardAlertClaimed later shows it.
					                                    GameObjectSingletone<InventoryData>.Instance.AddItems(rewardItems);
				                                        });
			}
		}
	}

	private void BreakButton()
	{
		// Skips the remaining full turns but keeps the distance modulo 360. Example: 500 degrees
		// into a 2520-degree phase leaves 2020, which becomes 220, so the phase ends 220 degrees
		// later at the orientation it would otherwise have reached.
		targetRotation -= currentRotation;
		currentRotation = 0f;

		targetRotation = targetRotation % 360f;

		breakButton.gameObject.SetActive(false);
	}

	private void ExitButton()
	{
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);

		ScreensManager.Instance.PopScreen();
	}

	private void OnRewardAlertClaimed()
	{
		// Runs when the reward alert is confirmed. A card held in the inventory opens the cards
		// window, and currency plays the fly animation and refreshes account data. Premium reloads
		// subscription data, and a chest held in the inventory is opened through LootboxesData so
		// its contents can be shown.
		EEntityType entityType = currentReward.GetEntityType();
		int entitySubtype;

		switch (entityType)
		{
		case EEntityType.CARD:
			InventoryItem card = null;

			entitySubtype = currentReward.GetEntitySubtype();
			if (GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(EEntityType.CARD, entitySubtype))
			{
				card = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.CARD, entitySubtype);
			}

			if (card != null)
			{
				CardsModalWindowUIManager.Instance.ShowCards(-1, new[] { card });
			}

			break;

		case EEntityType.CURRENCY:
			AnimationUITools.HideMoneyFlyingIcons();

			if (AnimationUITools.animationShown)
			{
				AnimationUITools.ShowMoneyFlyAnimation(currentReward, TopBarUIManager.Instance.ParentForMoneyFly, TopBarUIManager.Instance.mCamera);
			}

			UserAccountManager.Instance.UpdateAccountData(string.Empty, this, true, true, null);
			break;

		case EEntityType.PREMIUM:

			UILoadingIndicatorFactory.Show(true, true, null);

			GameObjectSingletone<SubscriptionsData>.Instance.GetData(
				this,
				delegate { UILoadingIndicatorFactory.Hide(); });

			break;

		case EEntityType.NEW_WHEELS:
		case EEntityType.WHEEL_PACK:

				InventoryItem chest = null;

				entitySubtype = currentReward.GetEntitySubtype();
				if (GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(entityType, entitySubtype))
				{
					chest = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(entityType, entitySubtype);
				}

			if(chest != null)
			{
				UILoadingIndicatorFactory.Show(true, true, null);
				// The subtype also serves as the lootbox type; on failure only the loading
				// indicator is hidden.
				GameObjectSingletone<LootboxesData>.Instance.Open((ELootboxType)entitySubtype, delegate(bool succes, bool showAds, List<InventoryItem> inventoryItems) {
					if (succes) {
						CardsModalWindowUIManager.Instance.ShowCards(entitySubtype, inventoryItems.ToArray(), true, showAds);
						AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_LootboxOpen);
						UserAccountManager.Instance.UpdateAccountData(string.Empty, this, true, true, null);
					}
					UILoadingIndicatorFactory.Hide();
				});
			}
				break;
		}

		// Card and chest rewards leave the exit button to OnCardsClosed, which shows it when the
		// cards window closes.
		if (currentReward.EntityType != EEntityType.CARD &&
			currentReward.EntityType != EEntityType.NEW_WHEELS &&
			currentReward.EntityType != EEntityType.WHEEL_PACK)
		{
			exitButton.gameObject.SetActive(true);
		}

		// Clearing the reward before DetectSpinButtonState lets the next spin's first phase run
		// until a new server result arrives.
		currentReward = null;
		DetectSpinButtonState();
	}

	private void OnCardsClosed()
	{
		// When any cards window closes and a new skin level is available, the level-up screen is
		// pushed with the skin item built for the owned count, or 0 when none is owned; the
		// delegate passed reloads this scene.
		SkinItem newSkinItem = GameObjectSingletone<SkinData>.Instance.SearchIsNewSkinLevelAvailable();
		if (newSkinItem != null)
		{
			InventoryItem skinInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.SKIN, newSkinItem.Id);
			int skinCount = skinInventoryItem != null ? skinInventoryItem.GetEntityCount() : 0;

			SkinItem skinItem = GameObjectSingletone<SkinData>.Instance.GetSkinItem(newSkinItem.HeroType, newSkinItem.Id, skinCount);
			if (skinItem != null)
			{
				ScreensManager.Instance.PushSkinLevelUpScreen(skinItem, null, delegate
				{
					ScreensManager.Instance.ReloadScene("SlotMachineUI");
				});
			}
		}

		exitButton.gameObject.SetActive(true);
	}

	#region Coroutines

	/// <summary>
	/// Moves the wheel in phases, each ending when currentRotation reaches targetRotation, which is
	/// then subtracted. It spins until the server result arrives, covers the rest of
	/// targetRotation, and turns to the winning cell's angle. Next it spins turnsNumber full turns
	/// with the break button shown, then brakes over one full turn. Finally it stores the return
	/// distance, stops the cells and shows the reward alert.
	/// </summary>
	private IEnumerator RotateWheelCoroutine()
	{
		rotateButton.gameObject.SetActive(false);
		rotateButton.onClick.RemoveAllListeners();

		exitButton.gameObject.SetActive(false);

		foreach (SlotMachineCellController cell in cells)
		{
			cell.StartRotation();
		}

		int clockWiseFactor = clockWiseRotation ? -1 : 1;

		animator.SetTrigger(start);
		// Acceleration is passed by reference through every phase, so the wheel ramps up only once
		// per spin.
		float acceleration = 0f;

		while (currentReward == null)
		{
			RotateWheel(ref acceleration, clockWiseFactor);

			// While waiting for the server, targetRotation is taken off each time currentRotation
			// passes it.
			if (currentRotation > targetRotation)
			{
				currentRotation -= targetRotation;
			}

			yield return null;
		}

		while (currentRotation < targetRotation)
		{
			RotateWheel(ref acceleration, clockWiseFactor);

			yield return null;
		}

		currentRotation -= targetRotation;

		// Example: with 36-degree steps, slot number 3 gives 72 degrees, the angle at which its
		// cell, at index 2, was placed.
		lastRewardTargetRotation = rotationStep * (currentRewardIndex - 1);
		targetRotation = lastRewardTargetRotation;
		while (currentRotation < targetRotation)
		{
			RotateWheel(ref acceleration, clockWiseFactor);

			yield return null;
		}

		currentRotation -= targetRotation;

		breakButton.gameObject.SetActive(true);

		// Example: 7 turns make 2520 degrees, which BreakButton may shorten.
		targetRotation = 360f * turnsNumber;

		while (currentRotation < targetRotation)
		{
			RotateWheel(ref acceleration, clockWiseFactor);

			yield return null;
		}

		currentRotation -= targetRotation;

		targetRotation = 360f;
		breakButton.gameObject.SetActive(false);

		while (currentRotation < targetRotation)
		{
			BreakWheel(clockWiseFactor);

			yield return null;
		}

		currentRotation -= targetRotation;

		// Example: after a 72-degree winner, the next spin measures against the remaining 288
		// degrees.
		targetRotation = 360f - lastRewardTargetRotation;

		animator.SetTrigger(stop);

		rotateCoroutine = null;

		foreach (SlotMachineCellController cell in cells)
		{
			cell.StopRotation();
		}

		string messageUGUIAlertData = string.Empty;

		// Only currency and premium rewards get a message; all others show the title and the
		// cell's sprite with an empty message.
		switch (currentReward.GetEntityType())
		{
		case EEntityType.CURRENCY:
			messageUGUIAlertData = string.Format("X{0}", currentReward.EntityCount);
			break;
		case EEntityType.PREMIUM:
			messageUGUIAlertData = string.Format(GameStrings.GetLocalizedString(GameStrings.SlotMachine_RewardTitle_Premium), GameObjectSingletone<GlobalsData>.Instance.GetGlobalsItemValueTime(EGlobalKeys.PremiumDuration));
			break;
		}

		UGUIAlertData alertData = new UGUIAlertData
		{
			Title = GameStrings.SlotMachine_GotRewardAlertTitle,
			Message = messageUGUIAlertData,
			MessageIsKey = false,
			Sprite = cells[currentRewardIndex - 1].GetSprite(),
			ConfirmAction = OnRewardAlertClaimed
		};

		UGUIAlertsFactory.Instance.ShowMessageBoxAlert(EAlertMessageType.SLOT_MACHINE_REWARD, alertData, GameStrings.Common_Continue);
	}

	private void RotateWheel(ref float acceleration, int clockWiseFactor)
	{
		// Acceleration grows by the frame time and is clamped at 1, so the wheel reaches
		// rotationSpeed after one second of spinning.
		acceleration += Time.deltaTime;
		acceleration = Mathf.Clamp01(acceleration);

		float deltaRotation = Time.deltaTime * rotationSpeed * acceleration;

		foreach (Transform t in wheelTransforms)
		{
			t.Rotate(deltaRotation * clockWiseFactor * VectorExtensions.vector3forward);
		}

		currentRotation += deltaRotation;
	}

	private void BreakWheel(int clockWiseFactor)
	{
		// Speed scales with the distance left in the 360-degree braking turn and never drops below
		// 5 percent. Example: at 270 degrees in, 90 of 360 remain, so the wheel turns at a quarter
		// of full speed.
		float deltaRotation = Time.deltaTime * rotationSpeed * Mathf.Clamp((360f - currentRotation) / targetRotation, 0.05f, 1f);

		foreach (Transform t in wheelTransforms)
		{
			t.Rotate(deltaRotation * clockWiseFactor * VectorExtensions.vector3forward);
		}

		currentRotation += deltaRotation;
	}

	#endregion
	#region Rewardable Video Ad

	private void TryToShowRewardableVideoAd()
	{
		// The listeners are attached before the load call, so either result reaches this screen.
		SetRewardableVideoLoadCallbacks();

		AdvertiseManager.Instance.TryToLoadRewardableVideoAd(videoAdType.ToString());
	}

	protected void SetRewardableVideoLoadCallbacks()
	{
		// Removing the handlers first keeps a single subscription of each when the ad flow starts
		// again.
		RemoveRewardableVideoLoadCallbacks();

		AdvertiseManager.Instance.onRewardableVideoAdLoaded += OnRewardableVideoAdLoaded;
		AdvertiseManager.Instance.onRewardableVideoAdNotLoaded += OnRewardableVideoAdNotLoaded;
	}

	protected void RemoveRewardableVideoLoadCallbacks()
	{
		AdvertiseManager.Instance.onRewardableVideoAdLoaded -= OnRewardableVideoAdLoaded;
		AdvertiseManager.Instance.onRewardableVideoAdNotLoaded -= OnRewardableVideoAdNotLoaded;
	}

	private void OnRewardableVideoAdLoaded()
	{
		RemoveRewardableVideoLoadCallbacks();

		rewardedVideoClosed = false;
		AdvertiseManager.Instance.ShowRewardableVideoAd("RewardLobbyFreeGems");
		// The close handler removes itself when it runs.
		AdvertiseManager.Instance.onRewardableVideoAdClosed += OnRewardableVideoAdClosed;
	}

	private void OnRewardableVideoAdNotLoaded()
	{
		RemoveRewardableVideoLoadCallbacks();

		rewardedVideoClosed = false;

		UILoadingIndicatorFactory.Hide();
		ShowRewardAdNotAvailableAlert();
	}

	private void OnRewardableVideoAdClosed()
	{
		AdvertiseManager.Instance.onRewardableVideoAdClosed -= OnRewardableVideoAdClosed;

		rewardedVideoClosed = true;

		UILoadingIndicatorFactory.Hide();

		// Only a finished video claims the reward. After the claim the inventory is checked again:
		// a coin spin starts at once if the spin item is now held in the needed count; otherwise
		// the spin button is rebuilt.
		if (AdvertiseManager.Instance.RewardableVideoAdFinished && videoAdType == EAdType.RewardSlotMachineFSpin)
		{
			UILoadingIndicatorFactory.Show(true, true, null);

			GameObjectSingletone<RewardsData>.Instance.ClaimAdsReward(videoAdType, this, false, false,
																	  (meResponse, errorResponse) =>
				{
					UILoadingIndicatorFactory.Hide();

					EntityItem spinPrizeItem = slotMachine.spinPrice[0];

					InventoryItem invItemSpin = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(spinPrizeItem.EntityType, spinPrizeItem.GetEntitySubtype());
					bool coinSpin = invItemSpin != null && invItemSpin.GetEntityCount() >= spinPrizeItem.GetEntityCount();

					if (coinSpin)
					{
						RotateButton(true, false);
					}
					else
					{
						DetectSpinButtonState();
					}
				});
		}
	}

	protected void ShowRewardAdNotAvailableAlert()
	{
		UGUIAlertsFactory.Instance.ShowMessageBoxAlert(EAlertMessageType.ALERT, GameStrings.OopsAV_Title, GameStrings.AdVideoNotAvailableAV_Message, null);
	}

	#endregion
}
