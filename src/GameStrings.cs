/*
 * Loads the key-to-text table on the first lookup and keeps it in a static dictionary for the rest
 * of the session. Every GetLocalized helper builds or takes a key and passes it through
 * GetLocalizedString, so all of them share the same fallback of returning the key. The parameter
 * overload runs that lookup first and then fills "{Key}" placeholders. The Get...Key helpers and
 * MedalTitle only build keys; their callers do the lookup. If the table asset cannot be loaded,
 * the dictionary stays empty and every key shows as itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's text: each key is a string constant, and GetLocalizedString reads its text from the
/// English table in Resources (Localization/English). A key missing from the table shows as itself.
/// </summary>
public static class GameStrings
{
	/// <summary>
	/// Given to Resources.Load, so it is relative to a Resources folder and has no file extension.
	/// </summary>
	private const string TABLE_PATH = "Localization/English";

	/// <summary>
	/// Stays null until Table is first read. After that it holds the parsed table, even an empty
	/// one, so a missing asset is not loaded again.
	/// </summary>
	private static Dictionary<string, string> table;

	/// <summary>
	/// Each constant's value matches its name, so the constant is both the symbol in code and the
	/// key in the table text. Changing a value without changing the table makes that key show raw.
	/// </summary>
	public const string Achievement_ScreenTitle = "Achievement_ScreenTitle";
	public const string Achievement_StepsCompleted = "Achievement_StepsCompleted";
	public const string AdVideoNotAvailableAV_Message = "AdVideoNotAvailableAV_Message";
	public const string Bonus_Health = "Bonus_Health";
	public const string Common_Back = "Common_Back";
	public const string Common_Buy = "Common_Buy";
	public const string Common_Cancel = "Common_Cancel";
	public const string Common_Claim = "Common_Claim";
	public const string Common_Continue = "Common_Continue";
	public const string Common_Get = "Common_Get";
	public const string Common_Max = "Common_Max";
	public const string Common_NeedLevel = "Common_NeedLevel";
	public const string Common_No = "Common_No";
	public const string Common_NoAds_Title = "Common_NoAds_Title";
	public const string Common_Ok = "Common_Ok";
	public const string Common_Play = "Common_Play";
	public const string Common_Refresh = "Common_Refresh";
	public const string Common_Yes = "Common_Yes";
	public const string Death_BoostsTitle = "Death_BoostsTitle";
	public const string EndGame_IncreaseRewardsAlert_BtnTitle = "EndGame_IncreaseRewardsAlert_BtnTitle";
	public const string EndGame_IncreaseRewardsAlert_CurrentProfit_Title = "EndGame_IncreaseRewardsAlert_CurrentProfit_Title";
	public const string EndGame_IncreaseRewardsAlert_PotencialProfit_Title = "EndGame_IncreaseRewardsAlert_PotencialProfit_Title";
	public const string EndGame_IncreaseRewardsAlert_Title = "EndGame_IncreaseRewardsAlert_Title";
	public const string EndGame_MedalsTitle = "EndGame_MedalsTitle";
	public const string EndGame_TabRewardTitle = "EndGame_TabRewardTitle";
	public const string EndGame_TabRewardsTitle = "EndGame_TabRewardsTitle";
	public const string EndGame_TabStatsTitle = "EndGame_TabStatsTitle";
	public const string EndGame_VictoryBonusGetTitleMultiplayer = "EndGame_VictoryBonusGetTitleMultiplayer";
	public const string EndGame_VictoryBonusGetTitleSingleplayer = "EndGame_VictoryBonusGetTitleSingleplayer";
	public const string EndGame_VictoryBonusTitle = "EndGame_VictoryBonusTitle";
	public const string EndGame_VictoryBonusTryLaterTitle = "EndGame_VictoryBonusTryLaterTitle";
	public const string ExpModalWindow_LevelTitleTemplate = "ExpModalWindow_LevelTitleTemplate";
	public const string FreeGift_DoubleRewardButtonTitle = "FreeGift_DoubleRewardButtonTitle";
	public const string FreeGift_DoubleRewardMessage = "FreeGift_DoubleRewardMessage";
	public const string FreeGift_TimerFormat = "FreeGift_TimerFormat";
	public const string GameFestShopButtonTitle = "GameFestShopButtonTitle";
	public const string GameFestTimertitle = "GameFestTimertitle";
	public const string GameLoading_ConnectionErrorTitle = "GameLoading_ConnectionErrorTitle";
	public const string GameLoading_Connecting = "GameLoading_Connecting";
	public const string GameLoading_LoadingWorld = "GameLoading_LoadingWorld";
	public const string GameLoading_LoggingIn = "GameLoading_LoggingIn";
	public const string GameLoading_SearchingGame = "GameLoading_SearchingGame";
	public const string Game_GoToEvacMessage = "Game_GoToEvacMessage";
	/// <summary>
	/// GameUIManager formats this text with string.Format, passing the killer as {0} and the victim
	/// as {1}. The table text must keep those indexes.
	/// </summary>
	public const string Game_KillFeed = "Game_KillFeed";
	public const string Game_LeaderboardOpponentsTeamTitle = "Game_LeaderboardOpponentsTeamTitle";
	public const string Game_LeaderboardTitle = "Game_LeaderboardTitle";
	public const string Game_LeaderboardUserTeamTitle = "Game_LeaderboardUserTeamTitle";
	public const string Game_LeaderboardWaitingForRoundStart = "Game_LeaderboardWaitingForRoundStart";
	public const string Game_LeaderboardWaitingForОpponent = "Game_LeaderboardWaitingForОpponent";
	public const string Game_Menu = "Game_Menu";
	public const string Game_PerkSlotAdd = "Game_PerkSlotAdd";
	public const string Game_PerkSlotRemove = "Game_PerkSlotRemove";
	public const string Game_PerkSlotsTitle = "Game_PerkSlotsTitle";
	public const string Game_PerkTableTitle = "Game_PerkTableTitle";
	public const string Game_RoundResultTitle_FFA = "Game_RoundResultTitle_FFA";
	public const string Game_RoundResultTitle_KING = "Game_RoundResultTitle_KING";
	public const string Game_RoundResultTitle_TDM_Defeat = "Game_RoundResultTitle_TDM_Defeat";
	public const string Game_RoundResultTitle_TDM_Draw = "Game_RoundResultTitle_TDM_Draw";
	public const string Game_RoundResultTitle_TDM_Win = "Game_RoundResultTitle_TDM_Win";
	public const string Game_TaskDestroyObjects = "Game_TaskDestroyObjects";
	public const string Game_TaskFindNewWeapon = "Game_TaskFindNewWeapon";
	public const string Game_TaskKillPlayer = "Game_TaskKillPlayer";
	public const string Game_TaskKillPlayers = "Game_TaskKillPlayers";
	public const string Game_TaskKillZombie = "Game_TaskKillZombie";
	public const string Game_TaskKillZombies = "Game_TaskKillZombies";
	/// <summary>
	/// GameUIManager formats this text with string.Format and passes the 1-based mission number as
	/// {0}.
	/// </summary>
	public const string Game_TaskMissionCompleted = "Game_TaskMissionCompleted";
	public const string Heroes_Parameter_Power = "Heroes_Parameter_Power";
	public const string InAppPurchase_AbortPurchase = "InAppPurchase_AbortPurchase";
	public const string InAppPurchase_GetProductsListErrorAV_Message = "InAppPurchase_GetProductsListErrorAV_Message";
	public const string InAppPurchase_InitError_Message = "InAppPurchase_InitError_Message";
	public const string InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseCompletedNotificationAV_DefaultMessage";
	public const string InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage = "InAppPurchase_PurchaseCompletedNotificationAV_SpecifiedMessage";
	public const string InAppPurchase_PurchaseCompletedNotificationAV_Title = "InAppPurchase_PurchaseCompletedNotificationAV_Title";
	public const string InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage = "InAppPurchase_PurchaseFailedNotificationAV_DefaultMessage";
	public const string InAppPurchase_PurchaseFailedNotificationAV_Title = "InAppPurchase_PurchaseFailedNotificationAV_Title";
	public const string InAppPurchase_RestoreFailedNotificationAV_DefaultMessage = "InAppPurchase_RestoreFailedNotificationAV_DefaultMessage";
	public const string InAppPurchase_RestoreFailedNotificationAV_Title = "InAppPurchase_RestoreFailedNotificationAV_Title";
	public const string InAppPurchase_RestoreSuccessNotificationAV_DefaultMessage = "InAppPurchase_RestoreSuccessNotificationAV_DefaultMessage";
	public const string InAppPurchase_RestoreSuccessNotificationAV_Title = "InAppPurchase_RestoreSuccessNotificationAV_Title";
	public const string LevelUp_BtnTitleAV = "LevelUp_BtnTitleAV";
	public const string LevelUp_TitleAV = "LevelUp_TitleAV";
	public const string LootboxBuyAV_ProbabilityGroup = "LootboxBuyAV_ProbabilityGroup";
	public const string LootboxOpenOtherAV_Description = "LootboxOpenOtherAV_Description";
	public const string LootboxSlot_Ready = "LootboxSlot_Ready";
	public const string LootboxSlot_ReadyToOpen = "LootboxSlot_ReadyToOpen";
	public const string LootboxSpeedUpAV_AdSpeedUpBtn_Title = "LootboxSpeedUpAV_AdSpeedUpBtn_Title";
	public const string LootboxSpeedUpAV_MoneyOpenBtn_Title = "LootboxSpeedUpAV_MoneyOpenBtn_Title";
	public const string LootboxStartOpenAV_StartOpenBtn_Title = "LootboxStartOpenAV_StartOpenBtn_Title";
	public const string MainLobby_ChestProgress_MedalDescription = "MainLobby_ChestProgress_MedalDescription";
	public const string MainLobby_ChestProgress_MedalTitle = "MainLobby_ChestProgress_MedalTitle";
	public const string MainLobby_ChestProgress_ParticipantDescription = "MainLobby_ChestProgress_ParticipantDescription";
	public const string MainLobby_ChestProgress_ParticipantTitle = "MainLobby_ChestProgress_ParticipantTitle";
	public const string MainLobby_GetRewards = "MainLobby_GetRewards";
	public const string MainLobby_Rating = "MainLobby_Rating";
	public const string MainLobby_ShopGameFestChests = "MainLobby_ShopGameFestChests";
	public const string Offer_ContainsTitle = "Offer_ContainsTitle";
	public const string Offers_LastChanceTitle = "Offers_LastChanceTitle";
	public const string Offers_OfferAlertTitle = "Offers_OfferAlertTitle";
	public const string Offers_PremiumAV_BonusEventBadges = "Offers_PremiumAV_BonusEventBadges";
	public const string Offers_PremiumAV_BonusExp = "Offers_PremiumAV_BonusExp";
	public const string Offers_PremiumAV_BonusMoney = "Offers_PremiumAV_BonusMoney";
	public const string Offers_PremiumAV_BonusSkinCards = "Offers_PremiumAV_BonusSkinCards";
	public const string Offers_Restore = "Offers_Restore";
	public const string Offers_StartNow = "Offers_StartNow";
	public const string Offers_SubscriptionAV_DescriptionFreeDays = "Offers_SubscriptionAV_DescriptionFreeDays";
	public const string Offers_SubscriptionAV_DescriptionFreeDays_2 = "Offers_SubscriptionAV_DescriptionFreeDays_2";
	public const string Offers_SubscriptionAV_DescriptionNoFree = "Offers_SubscriptionAV_DescriptionNoFree";
	public const string Offers_SubscriptionAV_RewardExpDescription = "Offers_SubscriptionAV_RewardExpDescription";
	public const string Offers_SubscriptionAV_RewardMoneySoftDescription = "Offers_SubscriptionAV_RewardMoneySoftDescription";
	public const string Offers_SubscriptionAV_Title = "Offers_SubscriptionAV_Title";
	public const string OopsAV_Title = "OopsAV_Title";
	public const string PerkBuyAV_RequiredLevel = "PerkBuyAV_RequiredLevel";
	public const string PerkShop_MaximumLevel = "PerkShop_MaximumLevel";
	public const string Privacy_police_button = "Privacy_police_button";
	public const string Quests_Tab_Daily_TimerTitle = "Quests_Tab_Daily_TimerTitle";
	public const string RateUs_Happy_Message = "RateUs_Happy_Message";
	public const string RateUs_Happy_Title = "RateUs_Happy_Title";
	public const string RateUs_Sad_Message = "RateUs_Sad_Message";
	public const string RateUs_Sad_Title = "RateUs_Sad_Title";
	public const string Ratings_best_rank = "Ratings_best_rank";
	public const string Ratings_diamond_best_player = "Ratings_diamond_best_player";
	public const string Ratings_getReward = "Ratings_getReward";
	public const string Ratings_gift = "Ratings_gift";
	public const string Ratings_newLeader = "Ratings_newLeader";
	public const string Ratings_new_rank = "Ratings_new_rank";
	public const string Ratings_pastLeader = "Ratings_pastLeader";
	public const string Ratings_place = "Ratings_place";
	public const string Ratings_playGameDescription = "Ratings_playGameDescription";
	public const string Ratings_season_end = "Ratings_season_end";
	public const string Ratings_season_will_end = "Ratings_season_will_end";
	public const string Ratings_startGameTitle = "Ratings_startGameTitle";
	public const string Ratings_timerEnds = "Ratings_timerEnds";
	public const string Ratings_top100Players = "Ratings_top100Players";
	public const string Ratings_tournamentIsOver = "Ratings_tournamentIsOver";
	public const string Ratings_youReach = "Ratings_youReach";
	public const string Rewards_TitleAV = "Rewards_TitleAV";
	public const string Setting_FacebookExistingAccountMessage = "Setting_FacebookExistingAccountMessage";
	public const string Setting_FacebookExistingAccountTitle = "Setting_FacebookExistingAccountTitle";
	public const string Setting_FacebookExistingSelectTitle = "Setting_FacebookExistingSelectTitle";
	public const string Shop_Buy = "Shop_Buy";
	public const string Shop_NotAvailable = "Shop_NotAvailable";
	public const string Shop_RequiredLevel = "Shop_RequiredLevel";
	public const string Shop_Tab_Title_Skins = "Shop_Tab_Title_Skins";
	public const string Shop_Tab_Title_Weapons = "Shop_Tab_Title_Weapons";
	public const string SkinLevelUp_Title = "SkinLevelUp_Title";
	public const string SlotMachine_BreakButtonTitle = "SlotMachine_BreakButtonTitle";
	public const string SlotMachine_GotRewardAlertTitle = "SlotMachine_GotRewardAlertTitle";
	public const string SlotMachine_RewardTitle_Premium = "SlotMachine_RewardTitle_Premium";
	public const string SlotMachine_SpinButtonTitle = "SlotMachine_SpinButtonTitle";
	public const string SuggestBoostAlertMessage = "SuggestBoostAlertMessage";
	public const string SuggestBoostAlertTitle = "SuggestBoostAlertTitle";
	/// <summary>
	/// Read by GetLocalizedDay, GetLocalizedHour, GetLocalizedMinutes and GetLocalizedSeconds.
	/// </summary>
	public const string TimeDays = "TimeDays";
	public const string TimeHour = "TimeHour";
	public const string TimeMinutes = "TimeMinutes";
	public const string TimeSeconds = "TimeSeconds";
	public const string Tutor_MentorMesage_AimHint = "Tutor_MentorMesage_AimHint";
	public const string Tutor_MentorMesage_AimRadiusHint = "Tutor_MentorMesage_AimRadiusHint";
	public const string Tutor_MentorMesage_Control = "Tutor_MentorMesage_Control";
	public const string Tutor_MentorMesage_KillZombiesHint = "Tutor_MentorMesage_KillZombiesHint";
	public const string Tutor_MentorMesage_MoveHint = "Tutor_MentorMesage_MoveHint";
	public const string Tutor_MentorMessage_AbilitiesNew = "Tutor_MentorMessage_AbilitiesNew";
	public const string Tutor_MentorMessage_Chest = "Tutor_MentorMessage_Chest";
	public const string Tutor_MentorMessage_Chest_Hint_2 = "Tutor_MentorMessage_Chest_Hint_2";
	public const string Tutor_MentorMessage_Chest_Hint_4 = "Tutor_MentorMessage_Chest_Hint_4";
	public const string Tutor_MentorMessage_Shoot = "Tutor_MentorMessage_Shoot";
	public const string Tutor_MentorMessage_StartTutor = "Tutor_MentorMessage_StartTutor";
	public const string WeaponLevelUp_Title = "WeaponLevelUp_Title";
	public const string WeaponsShop_Buy = "WeaponsShop_Buy";
	public const string WeaponsShop_DamageChar = "WeaponsShop_DamageChar";
	public const string WeaponsShop_RateChar = "WeaponsShop_RateChar";
	public const string WeaponsShop_Select = "WeaponsShop_Select";
	public const string WeaponsShop_Selected = "WeaponsShop_Selected";
	public const string WeaponsShop_SpeedChar = "WeaponsShop_SpeedChar";

	// "key = text" lines; blank lines and lines starting with # are skipped.
	private static Dictionary<string, string> Table
	{
		// Builds the table lazily on first access. Later reads return the same dictionary without
		// touching Resources.
		get
		{
			// Assigning the new dictionary before loading means a failed or missing load still
			// counts as loaded.
			if (table == null)
			{
				table = new Dictionary<string, string>();
				// Resources.Load returns null when nothing is at the path. The table then stays
				// empty.
				TextAsset asset = Resources.Load<TextAsset>(TABLE_PATH);
				if (asset != null)
				{
					// Splits on '\n' only. Any trailing '\r' from Windows line endings is removed
					// by the Trim on the next line.
					foreach (string rawLine in asset.text.Split('\n'))
					{
						string line = rawLine.Trim();
						// Only the first '=' separates key from text, so the text may contain '='
						// itself. For example "A = x=y" stores key "A" with text "x=y".
						int separator = line.IndexOf('=');
						// Blank lines, lines starting with '#', and lines without '=' are skipped.
						// A line that starts with '=' passes this check and is stored under an
						// empty key.
						if (line.Length == 0 || line.StartsWith("#") || separator < 0)
						{
							continue;
						}

						// Indexer assignment means a repeated key keeps its last text. Both key
						// and text are trimmed, and each literal backslash-n in the text becomes a
						// real line break. For example "Hello\nWorld" shows on two lines.
						table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
					}
				}
			}

			return table;
		}
	}

	/// <summary>
	/// Returns the table text for the key, or the key itself when the table lacks it.
	/// </summary>
	public static string GetLocalizedString(string key)
	{
		string text;
		// A null key is returned as null without reaching TryGetValue, which throws on a null key.
		// Only this case gives a null result.
		return key != null && Table.TryGetValue(key, out text) ? text : key;
	}

	/// <summary>
	/// Each parameter's value replaces "{Key}" in the text.
	/// </summary>
	public static string GetLocalizedString(string key, params StringParam[] parameters)
	{
		// The text is null only when the key is null. In that case no placeholders are filled and
		// null is returned.
		string text = GetLocalizedString(key);
		if (text != null && parameters != null)
		{
			// Parameters are applied in order, each to the result of the previous one. A value
			// that itself contains "{Other}" can therefore be replaced by a later parameter. A
			// parameter with a null Key is skipped. For example "Level {Level}" with Level = "5"
			// gives "Level 5".
			foreach (StringParam parameter in parameters)
			{
				if (parameter.Key != null)
				{
					// Replace changes every occurrence of the placeholder, not just the first.
					text = text.Replace("{" + parameter.Key + "}", parameter.Value);
				}
			}
		}

		return text;
	}

	/// <summary>
	/// Day unit word, looked up through TimeDays.
	/// </summary>
	public static string GetLocalizedDay()
	{
		return GetLocalizedString(TimeDays);
	}

	/// <summary>
	/// Hour unit word, looked up through TimeHour.
	/// </summary>
	public static string GetLocalizedHour()
	{
		return GetLocalizedString(TimeHour);
	}

	public static string GetLocalizedMinutes()
	{
		// Minutes unit word, looked up through TimeMinutes.
		return GetLocalizedString(TimeMinutes);
	}

	public static string GetLocalizedSeconds()
	{
		// Seconds unit word, looked up through TimeSeconds.
		return GetLocalizedString(TimeSeconds);
	}

	// Keys of the catalogue's items, built from their kind and id; their texts are in the table.
	public static string GetWeaponTitleKey(int weaponId)
	{
		// For example, weaponId 7 gives "Weapon_7_Title".
		return "Weapon_" + weaponId + "_Title";
	}

	public static string GetSkinTitleKey(EHeroType heroType, int skinId)
	{
		// The hero type goes in as its number, not its name. Hero type value 2 with skinId 5 gives
		// "Skin_2_5_Title".
		return "Skin_" + (int)heroType + "_" + skinId + "_Title";
	}

	public static string GetShopItemTitleKey(int shopItemId)
	{
		return "ShopItem_" + shopItemId + "_Title";
	}

	public static string GetOfferDescriptionContainsKey(int shopItemId)
	{
		// Uses the same "ShopItem_" prefix as the title key and differs only in the suffix.
		return "ShopItem_" + shopItemId + "_Contains";
	}

	public static string GetLootboxTitleKey(int lootboxId)
	{
		return "Lootbox_" + lootboxId + "_Title";
	}

	public static string GetPerkTitleKey(int perkId)
	{
		return "Perk_" + perkId + "_Title";
	}

	public static string GetPerkDescriptionKey(int perkId)
	{
		return "Perk_" + perkId + "_Description";
	}

	public static string GetPerkRareTitleKey(EPerkRare rarity)
	{
		// The enum is joined by its name, not its number. Renaming a member changes the key, while
		// renumbering members does not.
		return "PerkRare_" + rarity + "_Title";
	}

	public static string MedalTitle(EGameMedalsType medal)
	{
		// Medal key built from the enum member's name. Only the key is returned; no lookup is made
		// here.
		return "Medal_" + medal + "_Title";
	}

	public static string Offers_OfferName(EOffersType offerType)
	{
		// Offer key built from the enum member's name. Unlike the other Offers_ helpers, this
		// returns only the key and does no lookup.
		return "Offers_" + offerType + "_Name";
	}

	/// <summary>
	/// The perk's description parameters: its parameters text split at ';' (one row a parameter).
	/// </summary>
	public static string[] GetPerkDescriptionParams(PerkDataItem perkItem)
	{
		// perkItem must not be null. If the row is missing, the lookup returns the key itself, so
		// the result is a one-element array holding that key. Text "10;25" gives two entries, "10"
		// and "25".
		return GetLocalizedString("Perk_" + perkItem.id + "_DescriptionParams").Split(';');
	}

	public static string GetLocalizedWeaponTitle(EWeaponType weaponType)
	{
		// Casts the weapon type to its number and reuses the weapon key shape. Weapon type value 7
		// therefore reads the same row as GetWeaponTitleKey(7).
		return GetLocalizedString(GetWeaponTitleKey((int)weaponType));
	}

	public static string GetLocalizedSkinTitle(ESkinType skinType)
	{
		// This key has no hero part, so it points to different table rows from the keys
		// GetSkinTitleKey builds.
		return GetLocalizedString("Skin_" + (int)skinType + "_Title");
	}

	public static string GetLocalizedPerkTitle(EPerkType perkType)
	{
		// Casts the perk type to its number and reuses the perk title key shape.
		return GetLocalizedString(GetPerkTitleKey((int)perkType));
	}

	public static string GetLocalizedAchievementTitle(int achievementId)
	{
		// For example, achievement 3 reads "Achievement_3_Title".
		return GetLocalizedString("Achievement_" + achievementId + "_Title");
	}

	public static string GetLocalizedRatingTabTitle(ERatingType ratingType)
	{
		// The rating type goes in by name, giving keys like "Ratings_<name>_TabTitle".
		return GetLocalizedString("Ratings_" + ratingType + "_TabTitle");
	}

	public static string GetLocalizedPerkDescription(EPerkType perkType)
	{
		// Casts the perk type to its number and reuses the perk description key shape.
		return GetLocalizedString(GetPerkDescriptionKey((int)perkType));
	}

	public static string GetLocalizedGameModeTitle(EGameModeType gameMode)
	{
		// The game mode goes in by enum name. The three game mode helpers differ only in their
		// suffix.
		return GetLocalizedString("GameMode_" + gameMode + "_Title");
	}

	public static string GetLocalizedGameModeBigTitle(EGameModeType gameMode)
	{
		// Same key shape as the game mode title, with the suffix "_BigTitle".
		return GetLocalizedString("GameMode_" + gameMode + "_BigTitle");
	}

	public static string GetLocalizedGameModeDescription(EGameModeType gameMode)
	{
		// Same key shape as the game mode title, with the suffix "_Description".
		return GetLocalizedString("GameMode_" + gameMode + "_Description");
	}

	public static string GetGameFestTitle(int gameFestId)
	{
		// The festival goes in by its number. For example, id 4 reads "GameFest_4_Title".
		return GetLocalizedString("GameFest_" + gameFestId + "_Title");
	}

	public static string GetGameFestDescription(int gameFestId)
	{
		// Same key shape as the festival title, with the suffix "_Description".
		return GetLocalizedString("GameFest_" + gameFestId + "_Description");
	}
}
