/*
 * Names the analytics services as bit flags, and lists the parameter names, numbered tutorial
 * steps and event names used in reporting to them. A StatisticFlags value picks its target
 * services by OR-ing members together. The remaining constants are fixed names and step numbers.
 */
using System;

//Analytics services to send events to
[Flags]
public enum StatisticFlags
{
	NONE = 0,
	/// <summary>
	/// Each named service is a distinct power of two, so OR-ing members keeps them apart:
	/// APP_METRICA | DEVTODEV is 5, and (flags &amp; DEVTODEV) != 0 tests whether it is included.
	/// </summary>
	APP_METRICA = 1,
	GOOGlE_ANALYTICS = 2,
	DEVTODEV = 4,
	FB_ANALYTICS = 8,
	APPS_FLYER = 16,
	MIXPANEL = 32,
	/// <summary>
	/// -1 has every bit set in two's complement, so ALL includes all six named services and any bit
	/// added later. NONE is 0, so no membership test succeeds against it.
	/// </summary>
	ALL = -1,
}

/// <summary>
/// Internal, so these names can be used only inside the same assembly.
/// </summary>
internal static class StatisticsEventsNames
{
	//Parameters
	public const string ParamGame_mode = "Game_mode";
	/// <summary>
	/// Each parameter value is its constant name without the "Param" prefix, except
	/// ParamPerk_index. That one is a template, so index 1 gives "Perk_index_1".
	/// </summary>
	public const string ParamPlayers_count = "Players_count";
	public const string ParamHero_name = "Hero_name";
	public const string ParamWeapon_name = "Weapon_name";
	public const string ParamPerk_index = "Perk_index_{0}";
	public const string ParamBox_id = "Box_id";
	public const string ParamPerk_id = "Perk_id";
	public const string ParamPerk_level = "Perk_level";
	public const string ParamShells_Count = "Shells_Count";
	public const string ParamRange = "Range";
	public const string ParamSkinId = "SkinId";
	public const string ParamId = "Id";
	public const string ParamCount = "Count";
	public const string ParamSoftMoneyPrice = "SoftMoneyPrice";
	public const string ParamHardMoneyPrice = "HardMoneyPrice";
	public const string ParamRealMoneyPrice = "RealMoneyPrice";

	//Tutorial steps
	public const int Tutorial_Start = 1;
	/// <summary>
	/// Tutorial step numbers run from 1 to 23 with no gaps or repeats, in the order they are
	/// declared.
	/// </summary>
	public const int Tutorial_CircleTriggerZone1 = 2;
	public const int Tutorial_FirstKillZombie = 3;
	public const int Tutorial_FirstKillZombies = 4;
	public const int Tutorial_CircleTriggerZone2 = 5;
	public const int Tutorial_Grenade = 6;
	public const int Tutorial_CircleTriggerZone3 = 7;
	public const int Tutorial_FireBoost = 8;
	public const int Tutorial_CircleTriggerZone4 = 9;
	public const int Tutorial_SecondKillZombie = 10;
	public const int Tutorial_Evac = 11;
	public const int Tutorial_OpenLootbox = 12;
	public const int Tutorial_OpenFirstPerkCard = 13;
	public const int Tutorial_OpenPerkCards = 14;
	public const int Tutorial_Heroes = 15;
	public const int Tutorial_Arsenal = 16;
	public const int Tutorial_SetupFisrtPerk = 17;
	public const int Tutorial_SetupPerks = 18;
	public const int Tutorial_BackFromArsenal = 19;
	public const int Tutorial_LobbyPlayClick = 20;
	public const int Tutorial_SuccessLoadMap = 21;
	public const int Tutorial_HeroPick = 22;
	public const int Tutorial_Nickname = 23;

	//Events
	public const string ADS_WATCH_IN_SHOP = "ADS_WATCH_IN_SHOP";
	/// <summary>
	/// Each event constant's value is exactly its own name, so the string sent matches the
	/// identifier used in code.
	/// </summary>
	public const string ADS_WATCH_AFTER_BATTLE = "ADS_WATCH_AFTER_BATTLE";
	public const string ADS_WATCH_SPEED_UP_BOX = "ADS_WATCH_SPEED_UP_BOX";
	public const string START_BATTLE = "START_BATTLE";
	public const string PLAYER_START_BATTLE = "PLAYER_START_BATTLE";
	public const string PLAYER_KILL = "PLAYER_KILL";
	public const string PLAYER_DIE = "PLAYER_DIE";
	public const string PLAYER_LEAVE_GAME = "PLAYER_LEAVE_GAME";
	public const string BOX_PURCHASE = "BOX_PURCHASE";
	public const string PERK_COMMON_DROP = "PERK_COMMON_DROP";
	public const string PERK_RARE_DROP = "PERK_RARE_DROP";
	public const string PERK_LEGEND_DROP = "PERK_LEGEND_DROP";
	public const string PERK_LEVELUP = "PERK_LEVELUP";
	public const string PLAYER_BOUGHT_PREMIUM = "PLAYER_BOUGHT_PREMIUM";
	public const string SHOTGUN_BULLETS_20 = "SHOTGUN_BULLETS_20";
	public const string SHOTGUN_BULLETS_22 = "SHOTGUN_BULLETS_22";
	public const string CJ_MINE_LAID = "CJ_MINE_LAID";
	public const string CJ_MINE_DETONATE = "CJ_MINE_DETONATE";
	public const string FPS_CHECK_1 = "FPS_CHECK_1";
	public const string FPS_CHECK_2 = "FPS_CHECK_2";
	public const string FPS_CHECK_3 = "FPS_CHECK_3";
	public const string PING_CHECK_1 = "PING_CHECK_1";
	public const string PING_CHECK_2 = "PING_CHECK_2";
	public const string PING_CHECK_3 = "PING_CHECK_3";
	public const string SKIN_BOUGHT = "SKIN_BOUGHT";
	public const string PLAYER_BOUGHT_OFFER = "PLAYER_BOUGHT_OFFER";
	public const string PLAYER_TOOK_DAILY_BONUS = "PLAYER_TOOK_DAILY_BONUS";
	public const string PLAYER_MADE_DAILY_QUEST = "PLAYER_MADE_DAILY_QUEST";
	public const string PLAYER_BOUGHT_WEAPON_HARD = "PLAYER_BOUGHT_WEAPON_HARD";
	public const string PLAYER_BOUGHT_WEAPON_LEVELUP = "PLAYER_BOUGHT_WEAPON_LEVELUP";
}
