//Keys of saved player settings and progress

public static class PerkSlotPrefsKeys
{
	/// <summary>
	/// Filled with string.Format and two arguments for {0} and {1}; for example, arguments 2 and 3
	/// give "s_2_3_p".
	/// </summary>
	public const string currPerkKeyFormat = "s_{0}_{1}_p";
}

public static class RedPointPlayerPrefsKeys
{
	/// <summary>
	/// One placeholder: an argument of 7 gives "redpoint_weapon_7_last_level".
	/// </summary>
	public const string LAST_WEAPON_LEVEL = "redpoint_weapon_{0}_last_level";
	public const string LAST_WEAPON_LEVEL_UPGRADE = "redpoint_weapon_{0}_last_level_upgrade";
	public const string LAST_PERK_LEVEL = "redpoint_perk_{0}_last_level";
	/// <summary>
	/// Takes two arguments in order: an argument pair of 3 and 5 gives
	/// "redpoint_hero_3_skin_5_last_level".
	/// </summary>
	public const string LAST_SKIN_LEVEL = "redpoint_hero_{0}_skin_{1}_last_level";
	public const string FRIENDS_REQUESTS_LIST = "redpoint_friends_requests_list";
	public const string SHOP_ITEMS_LIST = "redpoint_shopitems_list";
	public const string RATING_LAST_POSITION = "redpoint_rating_lastposition";
	public const string RATING_LAST_LEAGUE = "redpoint_rating_lastleague";
}

public static class SettingPrefsKeys
{
	public const string ContolTypeWasChanged = "ctws";
}

public static class SettingsDataPrefsKeys
{
	public const string SaveBattery = "SaveBattery";
	public const string HapticFeedback = "HapticFeedback";
	public const string HapticFeedbackAfterSearchGame = "HapticFeedbackAfterSearchGame";
	public const string AllowNotifications = "aln";
	public const string GameControllsType = "GameControllsType";
	public const string AutoShoot = "Settings_AutoShoot";
	public const string AutoAimSearchTargetType = "Settings_AutoAimSearchTargetType";
}

public static class SkinPlayerPrefsKeys
{
	public const string CURRENT_SKIN_ID = "skin_csid_{0}";
}

public static class TutorialDataPrefsKeys
{
	public const string SandboxState = "sb";
	public const string Tutorial = "tut";
	public const string TrainingGame = "tg";
}

public static class UserDataPrefsKeys
{
	/// <summary>
	/// These strings are the lookup keys themselves. Changing one makes lookups use a new key, and
	/// anything stored under the old key is no longer read.
	/// </summary>
	public const string BuildVersion = "v";
	public const string SoftMoneyCount = "mCnt";
	public const string HardMoneyCount = "hmCnt";
	public const string HasRatedApp = "hrapp";
	public const string IsConnectedToFacebook = "fb";
	public const string StartButtonClickedTimes = "sbct";
	public const string UserAgeRange = "uar";
	public const string AccountTransferIsDone = "atid";
	public const string DontConnectToGameServicesKey = "dcgs";
	public const string WasSuggestSubscriptionAlert = "wssa";
	/// <summary>
	/// Unlike its neighbours, this key contains {0} and must be formatted with an argument before
	/// use; used raw, it is a different key.
	/// </summary>
	public const string WasSuggestOfferAlert = "wsoa{0}";
}

public static class WeaponDataPrefsKeys
{
	public const string Weapon = "wpn_{0}";
}

public static class WidgetsPositionSetuperPrefsKeys
{
	/// <summary>
	/// The whole string, including the part after the colon, is the key. Altering any character
	/// switches lookups to a new entry and leaves the old entry unread.
	/// </summary>
	public const string WidgetsPositions = "WPS_PrefsKeys_WPositions:2.5.0";
	public const string DefaultWidgetsPositions = "WPS_PrefsKeys_DWPositions:2.5.0";
}
