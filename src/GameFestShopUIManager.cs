/*
 * Drives the shop screen for one time-limited game event. On enable it reads the event and the
 * starting tab from the current screen's passed parameters, starts a once-per-second countdown
 * label, and builds two tabs of cloned cells: event weapons and event skin items. The
 * WeaponsShopItems and SkinsShopItems getters rebuild their lists from the game data singletons on
 * every read, so a tab hides itself once nothing is left to buy. SetupUI builds both tabs and then
 * activates one, while SetupTab, SetupButtons and CheckDownElements call back into each other to
 * keep tab buttons, cells and grid size in step. Cell clicks lead to a RestAPICore weapon upgrade
 * or a ShopItem purchase, and a completed purchase may push a level-up screen that passes this
 * event back as a parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using IXDETIX;
using IXDETIX.Network;
using UnityEngine;
using UnityEngine.UI;

public class GameFestShopUIManager : ShopUIManager {
	/// <summary>
	/// Signature of the reward checks that CheckRewards runs in order; a check returns true once it
	/// has pushed a follow-up screen.
	/// </summary>
	private delegate bool CheckRewardDelegate(ShopItem shopItem);

	//ANDROID SETTINGS
	[SerializeField]
	protected Text titleText;
	[SerializeField]
	protected Color activeTabTextColor;
	[SerializeField]
	protected Color noactiveTabTextColor;

	//MAIN SETTINGS
	[Header("Main Settings")]
	[SerializeField]
	private Button backButton;
	[SerializeField]
	private Text backButtonLabel;
	[SerializeField]
	private GridLayoutGroup contentGridLayout;
	[SerializeField]
	private RectTransform contentRectTransform;
	[SerializeField]
	private float minContentSize = 730.0f;
	[SerializeField]
	private float addDownContentSize = 100.0f;
	[SerializeField]
	protected UnityUICounter eventBadgesUICounter;
	[SerializeField]
	protected Text timerTitleText;
	[SerializeField]
	protected Text timerValueText;

	//INTERNAL DATA
	private EShopType currentShopType;
	/// <summary>
	/// Reused buffer: the WeaponsShopItems getter clears it on every read and returns a fresh array
	/// copy of it.
	/// </summary>
	private List<ShopItem> weaponsShopItemsList = new List<ShopItem>();
	private List<ShopItem> skinsShopItemsList = new List<ShopItem>();

	//TABS DATA
	[Header("Tab Elements")]
	[SerializeField]
	private ShopTabData weaponsTabElement;
	[SerializeField, Space(5.0f)]
	private ShopTabData skinsTabElement;
	/// <summary>
	/// Filled in DoOnEnable before SetupUI runs, because SetupButtons loops over it and would fail
	/// on a null array.
	/// </summary>
	private ShopTabData[] allButtonsElements;

	//DYNAMIC DATA
	[HideInInspector]
	public ShopItem purchaseShopItem;
	private GameFestItem currentGameFestItem;
	private Coroutine timerCoroutine;

	//CURRENTLY SHOPITEM ITEMS
	ShopItem lastShopItem = null;
	UIBaseShopCell lastClickedUIBaseShopCell = null;

	/// <summary>
	/// Column count used only by SetupContent to turn the cell count into a row count.
	/// </summary>
	public const int COLUMNS_COUNT = 4;

	/// <summary>
	/// Requires currentGameFestItem to be set. Hero type keys are sorted ascending, and for each
	/// hero the inner loop stops at the first weapon tagged with this event's id, so each hero adds
	/// at most one weapon. The unlocked check is made with the hero type key, not the weapon id.
	/// Each read rebuilds every ShopItem.
	/// </summary>
	private ShopItem[] WeaponsShopItems {
		get {
			weaponsShopItemsList.Clear();
			List<WeaponItem> allWeapons = new List<WeaponItem>();
			int[] heroTypeKeys = new int[GameObjectSingletone<WeaponData>.Instance.Weapons.Count];
			GameObjectSingletone<WeaponData>.Instance.Weapons.Keys.CopyTo(heroTypeKeys, 0);
			heroTypeKeys = heroTypeKeys.OrderBy((wi) => wi).ToArray();
			for (int ti = 0, tiend = heroTypeKeys.Length; ti < tiend; ti++) {
				for (int ii = 0, iiend = GameObjectSingletone<WeaponData>.Instance.Weapons[heroTypeKeys[ti]].Count; ii < iiend; ii++) {
					if (GameObjectSingletone<WeaponData>.Instance.Weapons[heroTypeKeys[ti]][ii].GameFestId == currentGameFestItem.id && ! GameObjectSingletone<WeaponData>.Instance.IsWeaponUnlocked(heroTypeKeys[ti])) {
						allWeapons.Add(GameObjectSingletone<WeaponData>.Instance.Weapons[heroTypeKeys[ti]][ii]);
						break;
					}
				}
			}
			for (int wi = 0, wiend = allWeapons.Count; wi < wiend; wi++) {
				WeaponItem weaponItem = allWeapons[wi];
				// Price is the weapon's own, but MoneyType is the event currency; sortOrder and
				// name both come from the weapon id.
				var item = new ShopItem() {
					Id = weaponItem.Id,
					levelRequired = weaponItem.RequiredLevel,
					MoneyType = currentGameFestItem.FestCurrency,
					name = weaponItem.Id.ToString(),
					Price = weaponItem.Price,
					rewards = new ShopRewardItem[] { new ShopRewardItem(EEntityType.Weapon, weaponItem.Id, 1) },
					ShopType = EShopType.GameFestWeaponUpgrade,
					sortOrder = weaponItem.Id
				};
				weaponsShopItemsList.Add(item);
			}
			return weaponsShopItemsList.ToArray();
		}
	}
	/// <summary>
	/// Takes this event's shop items ordered by sortOrder and drops those whose skin is already
	/// owned up to its highest level. Example: if a skin's levels go up to 3 and the inventory
	/// count for that skin is 3, its item is removed. Each item is read through its first
	/// InventorySkinLevel reward. The removals are collected first and applied in a second loop, so
	/// the list is not changed while it is being indexed.
	/// </summary>
	private ShopItem[] SkinsShopItems {
		get {
			List<ShopItem> currentGameFestShopItems = GameObjectSingletone<ShopData>.Instance.ShopItems.Where(si => si.GameFestId == currentGameFestItem.id).OrderBy(si => si.sortOrder).ToList();
			List<ShopItem> resultGameFestShopItems = new List<ShopItem>();
			for (int fi = 0, fiend = currentGameFestShopItems.Count; fi < fiend; fi++) {
				IEntityItem rewardItem = currentGameFestShopItems[fi].GetRewardsProfit().FirstOrDefault(r => r.GetEntityType() == EEntityType.InventorySkinLevel);
				int skinId = rewardItem.GetEntitySubtype();
				InventoryItem skinInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.Skin, skinId);
				int skinCount = skinInventoryItem != null ? skinInventoryItem.GetEntityCount() : 0;
				SkinItem skinItem = GameObjectSingletone<SkinData>.Instance.GetNodefaultSkinItem(skinId, 1);
				int maxLevel = GameObjectSingletone<SkinData>.Instance.SortedSkinItems[skinItem.HeroType][skinId].Max(s => (int)s.SkinLevel);
				if (skinCount >= maxLevel) {
					resultGameFestShopItems.Add(currentGameFestShopItems[fi]);
				}
			}
			for (int ri = 0, riend = resultGameFestShopItems.Count; ri < riend; ri++) {
				currentGameFestShopItems.Remove(resultGameFestShopItems[ri]);
			}
			return currentGameFestShopItems.ToArray();
		}
	}

	/// <summary>
	/// The counter always shows the balance of the event's currency, whatever type is passed.
	/// Animated updates run over 0.75 seconds.
	/// </summary>
	public void UpdateMoneyCount(bool animated, EMoneyType type = EMoneyType.Soft, float delay = 0.0f) {
		eventBadgesUICounter.SetCount(UserData.Instance.GetMoneyCount(currentGameFestItem.FestCurrency), animated ? 0.75f : 0f, delay);
	}

	/// <summary>
	/// Restores the counter without animation and hides the top bar money display again, matching
	/// the state SetupUI leaves.
	/// </summary>
	private void OnMoneyModalWindowUIManagerClosed() {
		UpdateMoneyCount(false, EMoneyType.Soft, 0f);
		TopBarUIManager.Instance.HideMoneyUI();
	}

	/// <summary>
	/// The event item must be read here before anything else, because the item getters, the timer
	/// and UpdateMoneyCount all use it. A previous timer coroutine is stopped first so two
	/// coroutines never write the same label. Any active game search is cancelled before the shop
	/// is shown.
	/// </summary>
	protected override void DoOnEnable() {
		base.DoOnEnable();

		string[] paramsKeys = new string[ScreensManager.Instance.CurrentScreenDescription.PassedParams.Count];
		ScreensManager.Instance.CurrentScreenDescription.PassedParams.Keys.CopyTo(paramsKeys, 0);
		currentGameFestItem = (GameFestItem)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_GAMEFEST_ITEM];

		EShopType shopType = (EShopType)ScreensManager.Instance.CurrentScreenDescription.PassedParams[ScreensManager.PASSEDPARAM_SHOP_TYPE];
		backButtonLabel.InitializeLabelWithTextSafely(GameStrings.Common_Back);
		titleText.InitializeLabelWithTextSafely(GameStrings.MainLobby_ShopGameFestChests);
		timerTitleText.InitializeLabelWithTextSafely(GameStrings.GameFestTimertitle);
		timerValueText.InitializeLabelWithTextSafely(
			StringTools.FloatTimeTo24hTextFormat((float)currentGameFestItem.CurrentCountDown.TotalSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
		if(timerCoroutine != null) {
			StopCoroutine(timerCoroutine);
		}
		timerCoroutine = StartCoroutine(TimerCoroutine((float)currentGameFestItem.CurrentCountDown.TotalSeconds));

		if (SearchGameUIWidget.Instance.IsActive) {
			SearchGameUIWidget.Instance.OnCancelSearchBtnClicked();
		}
		allButtonsElements = new ShopTabData[2];
		allButtonsElements[0] = weaponsTabElement;
		allButtonsElements[1] = skinsTabElement;

		SetupUI(shopType);
	}

	/// <summary>
	/// Shows the whole seconds, waits out the fractional part, then counts down once per second.
	/// Example: 2.5 shows 2, waits 0.5, then shows 2 again and 1, one second apart. After another
	/// second it shows "---".
	/// </summary>
	IEnumerator TimerCoroutine(float countdownSeconds) {
		float deltaSeconds = countdownSeconds - Mathf.Floor(countdownSeconds);
		countdownSeconds = Mathf.Floor(countdownSeconds);
		timerValueText.InitializeLabelWithTextSafely(
			StringTools.FloatTimeTo24hTextFormat(countdownSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
		yield return new WaitForSeconds(deltaSeconds);
		WaitForSeconds oneSecond = new WaitForSeconds(1f);
		while (countdownSeconds > 0) {
			timerValueText.InitializeLabelWithTextSafely(
				StringTools.FloatTimeTo24hTextFormat(countdownSeconds, GameStrings.GetLocalizedDay(), GameStrings.GetLocalizedHour(), GameStrings.GetLocalizedMinutes(), GameStrings.GetLocalizedSeconds()));
			yield return oneSecond;
			countdownSeconds--;
		}
		timerValueText.InitializeLabelWithTextSafely("---");
	}

	/// <summary>
	/// Each listener added here has a matching RemoveListener in RemoveAllEventListeners, so
	/// repeated enable and disable cycles do not stack handlers.
	/// </summary>
	protected override void SetupAllEventListners() {
		base.SetupAllEventListners();
		this.weaponsTabElement.Button.onClick.AddListener(OnWeaponsButtonClicked);
		this.skinsTabElement.Button.onClick.AddListener(OnSkinsButtonClicked);
		this.backButton.onClick.AddListener(OnBackButtonClicked);
	}

	protected override void RemoveAllEventListeners() {
		base.RemoveAllEventListeners();
		this.weaponsTabElement.Button.onClick.RemoveListener(OnWeaponsButtonClicked);
		this.skinsTabElement.Button.onClick.RemoveListener(OnSkinsButtonClicked);
		this.backButton.onClick.RemoveListener(OnBackButtonClicked);
	}

	protected override void DoOnDisable() {
		base.DoOnDisable();
	}

	/// <summary>
	/// Switches to the weapons cells already built, without rebuilding them; the skins button
	/// instead rebuilds through SetupSkinsTab.
	/// </summary>
	protected void OnWeaponsButtonClicked() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		SetupButtons(weaponsTabElement);
	}

	protected void OnSkinsButtonClicked() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		SetupSkinsTab();
	}

	protected void OnBackButtonClicked() {
		AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_buttonClick);
		ScreensManager.Instance.PopToScreen(ScreensManager.MAIN_LOBBY_UI_SCREEN_NAME);
	}

	/// <summary>
	/// CheckDownElements runs first and may show, hide or rebuild tabs; a rebuild ends by calling
	/// back into this method. The selected tab gets a white background and stops taking raycasts,
	/// so it cannot be clicked again. Unselected tabs get a clear background and stay clickable.
	/// Only the selected tab's cells stay active. The grid and content size change only when the
	/// selected tab has cells.
	/// </summary>
	protected void SetupButtons(ShopTabData activeTab) {
		CheckDownElements();

		for (int abi = 0, abiend = allButtonsElements.Length; abi < abiend; abi++) {
			ShopTabData tab = allButtonsElements[abi];
			string newButtonText = string.Empty;
			switch (tab.ShopType) {
				case EShopType.GameFestWeaponUpgrade:
					newButtonText = GameStrings.Shop_Tab_Title_Weapons;
					break;
				case EShopType.GameFestSkinUnlock:
					newButtonText = GameStrings.Shop_Tab_Title_Skins;
					break;
			}
			tab.LabelText.InitializeLabelWithTextSafely(newButtonText);

			bool newVisibleStatus = activeTab == tab;

			tab.LabelText.color = newVisibleStatus ? activeTabTextColor : noactiveTabTextColor;
			tab.Button.image.color = newVisibleStatus ? Color.white : Color.clear;
			tab.Button.image.raycastTarget = !newVisibleStatus;

			if (tab.Cells == null || tab.Cells.Count == 0) {
				continue;
			}
			for (int aci = 0, aciend = tab.Cells.Count; aci < aciend; aci++) {
				tab.Cells[aci].CachedGameObject.SetActive(newVisibleStatus);
			}
		}
		if (activeTab.Cells == null || activeTab.Cells.Count == 0) {
			return;
		}

		contentGridLayout.cellSize = activeTab.cellSize;
		contentGridLayout.spacing = activeTab.spacing;
		contentGridLayout.CalculateLayoutInputHorizontal();
		contentGridLayout.CalculateLayoutInputVertical();

		SetupContent(activeTab, activeTab.cellSize);
	}

	/// <summary>
	/// Looks at the item's first skin or skin-level reward. It compares the owned skin count with
	/// the level that the skin card count reaches in SkinData. Example: one owned skin against a
	/// card-derived level of 2 pushes the skin level-up screen, with parameters that return to this
	/// event's skins tab, and returns true. No skin reward, or a count at or above the level,
	/// returns false.
	/// </summary>
	private bool CheckSkin(ShopItem shopItem) {
		ShopRewardItem skinReward = shopItem.rewards.FirstOrDefault(r => r.EntityType == EEntityType.InventorySkin || r.EntityType == EEntityType.InventorySkinLevel);
		if (skinReward != null) {
			InventoryItem skinInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.Skin, skinReward.GetEntitySubtype());
			int skinCount = skinInventoryItem != null ? Mathf.Clamp(skinInventoryItem.GetEntityCount(), 0, int.MaxValue) : 0;
			SkinItem skinItem = GameObjectSingletone<SkinData>.Instance.GetNodefaultSkinItem(skinReward.GetEntitySubtype(), skinCount);
			InventoryItem skinCardInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.InventorySkinLevel, skinReward.GetEntitySubtype());
			int skinCardCount = skinCardInventoryItem != null ? Mathf.Clamp(skinCardInventoryItem.GetEntityCount(), 0, int.MaxValue) : 0;
			int curSkinLevel = GameObjectSingletone<SkinData>.Instance.GetSkinLevel(skinItem.HeroType, skinItem.Id, skinCardCount);
			SkinItem nextSkinItem = GameObjectSingletone<SkinData>.Instance.GetNodefaultSkinItem(skinReward.GetEntitySubtype(), curSkinLevel);
			if (skinCount < curSkinLevel) {
				Dictionary<string, object> skinUpgradeScreenParams = new Dictionary<string, object>();
				skinUpgradeScreenParams["shopItem"] = shopItem;
				skinUpgradeScreenParams[ScreensManager.PASSEDPARAM_GAMEFEST_ITEM] = currentGameFestItem;
				skinUpgradeScreenParams[ScreensManager.PASSEDPARAM_SHOP_TYPE] = EShopType.GameFestSkinUnlock;
				//go to skin upgrade screen
				ScreensManager.Instance.PushSkinLevelUpScreen(skinItem, skinUpgradeScreenParams, () => { ScreensManager.Instance.PopScreen(); });
				return true;
			} else {
				return false;
			}

		} else {
			return false;
		}
	}

	/// <summary>
	/// Runs the checks in array order and stops at the first that returns true, so at most one
	/// follow-up screen is pushed.
	/// </summary>
	private bool CheckRewards(ShopItem shopItem) {
		CheckRewardDelegate[] checkRewards = new CheckRewardDelegate[1] {
			CheckSkin
		};
		for (int check = 0, end = checkRewards.Length; check < end; check++) {
			if (checkRewards[check].Invoke(shopItem)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Each getter is read once here and so rebuilt. Tab buttons and their extra elements follow
	/// availability, and null entries are skipped. A tab is rebuilt only when its button changes
	/// from hidden to shown. Its Setup method calls back here, but the button state then already
	/// matches, so the call chain stops.
	/// </summary>
	private void CheckDownElements() {
		bool isWeaponAvailable = WeaponsShopItems.Length > 0;
		for (int ei = 0, eiend = weaponsTabElement.DisabledElements.Length; ei < eiend; ei++) {
			if (weaponsTabElement.DisabledElements[ei] &&
				weaponsTabElement.DisabledElements[ei].activeSelf != isWeaponAvailable) {
				weaponsTabElement.DisabledElements[ei].SetActive(isWeaponAvailable);
			}
		}
		if (isWeaponAvailable != weaponsTabElement.Button.gameObject.activeSelf) {
			weaponsTabElement.Button.gameObject.SetActive(isWeaponAvailable);
			if (isWeaponAvailable) {
				SetupWeaponsTab();
			}
		}

		bool isSkinAvailable = SkinsShopItems.Length > 0;
		for (int ei = 0, eiend = skinsTabElement.DisabledElements.Length; ei < eiend; ei++) {
			if (skinsTabElement.DisabledElements[ei]) {
				skinsTabElement.DisabledElements[ei].SetActive(isSkinAvailable);
			}
		}
		if (skinsTabElement.Button.gameObject.activeSelf != isSkinAvailable) {
			skinsTabElement.Button.gameObject.SetActive(isSkinAvailable);
			if (isSkinAvailable) {
				SetupSkinsTab();
			}
		}
	}

	/// <summary>
	/// A missing tab or template does nothing. An empty item list hides the template and keeps any
	/// existing cells.
	/// </summary>
	private void SetupTab(ShopTabData tabData, ShopItem[] shopItems) {
		if (tabData == null || tabData.BaseCell == null) {
			return;
		}
		if (shopItems == null || shopItems.Length == 0) {
			tabData.BaseCell.CachedGameObject.SetActive(false);
			return;
		}
		if (tabData.Cells != null) {
			// Old cells are detached before Destroy, which Unity defers to the end of the frame,
			// so the grid stops counting them at once.
			for (int di = tabData.Cells.Count - 1; di >= 0; di--) {
				tabData.Cells[di].CachedTransform.SetParent(null);
				tabData.Cells[di].gameObject.SetActive(false);
				GameObject.Destroy(tabData.Cells[di].gameObject);
			}
		}
		tabData.Cells = new List<UIBaseShopCell>();

		for (int i = 0, iend = shopItems.Length; i < iend; i++) {
			ShopItem shopItem = shopItems[i];
			// Dynamic pack offers are skipped when no active pack exists or less than half a
			// second remains on its timer.
			if(PackOfferData.Instance.IsDynamicActivePackOfferItem(shopItem.name)) {
				PackOfferItem activeDynamicPack = PackOfferData.Instance.GetActivePackOfferItem(shopItem.name);
				if(activeDynamicPack == null) {
					continue;
				}
				float countDownTimeSeconds = (float)PackOfferData.Instance.GetOfferTimerTimeSpan(activeDynamicPack.id).TotalSeconds;
				if(countDownTimeSeconds < 0.5f) {
					continue;
				}
			}
			// Clones are placed under the template's parent with unit scale. The template is
			// hidden after cloning and each clone is activated explicitly, so clones made from the
			// now-inactive template still show.
			GameObject go = GameObject.Instantiate<GameObject>(tabData.BaseCell.CachedGameObject);
			if (go) {
				if (tabData.BaseCell.CachedGameObject.transform.parent) {
					go.transform.SetParent(tabData.BaseCell.CachedGameObject.transform.parent);
				}
				go.transform.localScale = VectorExtensions.vector3one;
				UIBaseShopCell cell = go.GetComponent<UIBaseShopCell>();
				if (cell) {
					tabData.Cells.Add(cell);
					cell.ShopItem = shopItems[i];
					cell.onCellClicked = OnCellClicked;
				}

				go.SetActive(true);
				tabData.BaseCell.CachedGameObject.SetActive(false);
			}
		}

		// Makes the tab just built the selected one, which also resizes the grid for its cells.
		SetupButtons(tabData);
	}

	/// <summary>
	/// The cell type decides the purchase path: weapon cells go through the upgrade request, skin
	/// cells through ShopItem.Purchase. Other cell types only record the click.
	/// </summary>
	private void OnCellClicked(UIBaseShopCell uiBaseShopCell) {
		lastClickedUIBaseShopCell = uiBaseShopCell;
		lastShopItem = uiBaseShopCell.CurrentShopItem;

		if (uiBaseShopCell is UIWeaponShopCell) {
			TryPurchaseWeapon(lastShopItem, (UIWeaponShopCell)uiBaseShopCell);
		} else if (uiBaseShopCell is UISkinShopCell) {
			TryPurchaseShopItem(lastShopItem);
		}
	}

	/// <summary>
	/// Does nothing if the weapon is unknown or the player cannot pay its price in the weapon's
	/// money type. Otherwise it shows the loading indicator and sends the upgrade; the callback
	/// always hides the indicator first.
	/// </summary>
	protected virtual void TryPurchaseWeapon(ShopItem shopItem, UIWeaponShopCell cell) {
		WeaponItem weaponItem = GameObjectSingletone<WeaponData>.Instance.GetWeapon(shopItem.Id);
		if (weaponItem != null) {
			if (UserData.Instance.HasEnoughMoneyFor(weaponItem.Price, weaponItem.MoneyType)) {
				Action<MeResponse, ErrorResponse> purchaseCompleteAction = (MeResponse meResponse, ErrorResponse errorResponse) => {
					UILoadingIndicatorFactory.Hide();
					if(errorResponse == null) {
						// On success user data is refreshed from the response before anything
						// reads inventory or level. The weapon is equipped only if the player
						// meets its required level.
						UserData.Instance.UpdateAllWithMeResponse("upgradeWeapon", meResponse);
						InventoryItem weaponInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.Weapon, weaponItem.Id);
						int curWeaponCount = weaponInventoryItem == null ? 0 : weaponInventoryItem.GetEntityCount();
						if (weaponItem.RequiredLevel <= UserData.Instance.Level) {
							GameObjectSingletone<WeaponData>.Instance.SetWeapon(weaponItem.HeroType, weaponItem.Id);
						}
						AudioManager.PlaySfx2dClip(ResourcesStrings.sfx_WeaponBuy);
						UpdateMoneyCount(true);
						InventoryItem skinInventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.InventorySkin, GameObjectSingletone<SkinData>.Instance.GetCurrentSkinId(weaponItem.HeroType));
						int skinCount = skinInventoryItem == null ? 0 : skinInventoryItem.GetEntityCount();
						SkinItem skinItem = GameObjectSingletone<SkinData>.Instance.GetCurrentSkin(weaponItem.HeroType, skinCount);
						Dictionary<string, object> weaponLevelUpScreenParams = new Dictionary<string, object>();
						weaponLevelUpScreenParams[ScreensManager.PASSEDPARAM_GAMEFEST_ITEM] = currentGameFestItem;
						weaponLevelUpScreenParams[ScreensManager.PASSEDPARAM_SHOP_TYPE] = EShopType.GameFestWeaponUpgrade;
						// The level-up screen gets the hero's current skin and parameters pointing
						// back to this event's weapons tab. Its close callback pops one screen.
						ScreensManager.Instance.PushWeaponLevelUpScreen(skinItem, weaponItem, weaponLevelUpScreenParams, () => {
							ScreensManager.Instance.PopScreen();
						});
					} else {
						// Any error response is wrapped with category 2 and its server code, then
						// handed to the maintenance alert.
						Error error = new Error(2, (int)errorResponse.code, "ShopGameFestUIManager:TryPurchaseWeapon:" + errorResponse.message);
						DestroyConnectionAndShowMaintenanceWorkAlert(error);
					}
				};
				UILoadingIndicatorFactory.Show();
				RestAPICore.UpgradeWeapon(gameObject, weaponItem.Id, purchaseCompleteAction);
			}
		} 
	}


	/// <summary>
	/// Retries the purchase of the last clicked item.
	/// </summary>
	private void OnConfirmSkinCardsAlertView() {
		TryPurchaseShopItem(lastShopItem);
	}

	/// <summary>
	/// Null items and items the player cannot afford are ignored silently.
	/// </summary>
	protected virtual void TryPurchaseShopItem(ShopItem shopItem) {
		if (shopItem != null) {
			if (UserData.Instance.HasEnoughMoneyFor(shopItem)) {
				shopItem.Purchase(1, ProcessShopItemPurchaseCompleted);
			}
		}
	}

	/// <summary>
	/// Only skin-unlock purchases are handled. If no skin items remain, SetupSkinsTab hides the
	/// tab. Otherwise each existing cell is re-set up in place without being recreated.
	/// CheckRewards then may push the skin level-up screen.
	/// </summary>
	protected virtual void ProcessShopItemPurchaseCompleted() {
		if (lastShopItem != null) {
			switch (lastShopItem.ShopType) {
				case EShopType.GameFestSkinUnlock:
					UpdateMoneyCount(true);
					if (SkinsShopItems.Length == 0) {
						SetupSkinsTab();
					} else {
						if (skinsTabElement.Cells != null) {
							for (int wi = skinsTabElement.Cells.Count - 1; wi >= 0; wi--) {
								skinsTabElement.Cells[wi].Resetup();
							}
						}
					}
					//skin shop
					CheckRewards(lastShopItem);
					break;
			}
		}
	}

	/// <summary>
	/// Re-applies the tab type stored by the last SetupUI(EShopType) call.
	/// </summary>
	public override void SetupUI() {
		SetupUI(currentShopType);
	}

	/// <summary>
	/// Both tabs are built before the requested one is activated, so its selection is applied last.
	/// Unknown shop types fall back to the skins tab.
	/// </summary>
	public void SetupUI(EShopType shopType) {
		currentShopType = shopType;
		TopBarUIManager.Instance.Show();
		TopBarUIManager.Instance.HideBackButton();
		TopBarUIManager.Instance.HideSettingsButton();
		TopBarUIManager.Instance.HideMoneyUI();
		UpdateMoneyCount(false);
		SetupAllTabs();
		switch (shopType) {
			case EShopType.GameFestWeaponUpgrade:
				SetupWeaponsTab();
				break;

			case EShopType.GameFestSkinUnlock:
				SetupSkinsTab();
				break;

			default:
				SetupSkinsTab();
				break;
		}

		ScreensManager.Instance.FadeOut();
	}

	/// <summary>
	/// Weapons are built before skins. Each SetupTab ends by selecting its own tab, so the order
	/// decides which tab is selected by default.
	/// </summary>
	private void SetupAllTabs() {
		SetupWeaponsTab();
		SetupSkinsTab();
	}

	/// <summary>
	/// The getter runs twice here, once for the test and once for the build, rebuilding the list
	/// each time. With no weapons left, the tab and its cells are hidden and selection moves to
	/// skins. Skin cells are hidden too if skins are also empty.
	/// </summary>
	private void SetupWeaponsTab() {
		if (WeaponsShopItems.Length > 0) {
			CheckDownElements();
			SetupTab(weaponsTabElement, WeaponsShopItems);
		} else {
			//hide tab button and all the cells if there are no uncleared upgrades
			weaponsTabElement.Button.gameObject.SetActive(false);
			for (int ei = 0, eiend = weaponsTabElement.DisabledElements.Length; ei < eiend; ei++) {
				if (weaponsTabElement.DisabledElements[ei]) {
					weaponsTabElement.DisabledElements[ei].SetActive(false);
				}
			}
			weaponsTabElement.BaseCell.CachedGameObject.SetActive(false);

			SetupButtons(skinsTabElement); //change default active tab 
			if (weaponsTabElement.Cells != null) {
				for (int wi = 0, wiend = weaponsTabElement.Cells.Count; wi < wiend; wi++) {
					weaponsTabElement.Cells[wi].gameObject.SetActive(false);
				}
			}
			if ((SkinsShopItems.Length == 0) && skinsTabElement.Cells != null) {
				for (int si = 0, siend = skinsTabElement.Cells.Count; si < siend; si++) {
					skinsTabElement.Cells[si].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// With items it forces the button visible and rebuilds the cells. Without items it hides the
	/// button, extra elements, template and any existing cells.
	/// </summary>
	private void SetupSkinsTab() {
		if (SkinsShopItems.Length > 0) {
			CheckDownElements();
			skinsTabElement.Button.gameObject.SetActive(true);
			SetupTab(skinsTabElement, SkinsShopItems);
		} else {
			//hide tab button and all the cells if there are no uncleared skins
			skinsTabElement.Button.gameObject.SetActive(false);
			for (int ei = 0, eiend = skinsTabElement.DisabledElements.Length; ei < eiend; ei++) {
				if (skinsTabElement.DisabledElements[ei]) {
					skinsTabElement.DisabledElements[ei].SetActive(false);
				}
			}
			skinsTabElement.BaseCell.CachedGameObject.SetActive(false);
			if (skinsTabElement.Cells != null) {
				for (int si = 0, siend = skinsTabElement.Cells.Count; si < siend; si++) {
					skinsTabElement.Cells[si].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Rows round up, because the remainder clamped to 0–1 adds one partial row. Example: 9 cells
	/// gives 2 + 1 = 3 rows. With 200 cell height and 20 spacing that is 660, raised to
	/// minContentSize 730. The content is then moved down by half its height.
	/// </summary>
	void SetupContent(ShopTabData activeTab, Vector2 cellSize) {
		Vector2 newContentSize = contentRectTransform.sizeDelta;
		float linePlusSpacingHeight = cellSize.y + contentGridLayout.spacing.y;
		int linesCount = activeTab.Cells.Count / COLUMNS_COUNT + (int)Mathf.Clamp01(activeTab.Cells.Count % COLUMNS_COUNT);
		newContentSize.y = linesCount * linePlusSpacingHeight;
		newContentSize.y = Mathf.Max(newContentSize.y, minContentSize);
		contentRectTransform.sizeDelta = newContentSize;
		Vector2 newContentPos = contentRectTransform.anchoredPosition;
		newContentPos.y = newContentSize.y * -0.5f;
		contentRectTransform.anchoredPosition = newContentPos;
		contentGridLayout.SetLayoutVertical();
	}

	/// <summary>
	/// Pops just one screen and returns true, marking the Android back press as handled.
	/// </summary>
	protected override bool OnAndroidBackButton() {
		base.OnAndroidBackButton();

		ScreensManager.Instance.PopScreen();
		return true;
	}
}

/// <summary>
/// Inspector-editable pairing of a hero type with a colour.
/// </summary>
[Serializable]
public class HeroCellColorData {
	public EHeroType heroType;
	public Color color;
}
