/*
 * Holds the resource paths and sprite names used across the game. Static string fields hold fixed
 * paths to sound clips, effect prefabs, alert images and icons. Static methods build the remaining
 * names by formatting enum or integer ids into fixed patterns. Some methods format an enum by its
 * numeric value and others by its member name, so renumbering or renaming enum members changes the
 * names they produce. League wing and ribbon names go through a private tier lookup over a table
 * of id ranges, and one shared StringBuilder keeps state between calls to the weapon 3D icon path
 * method.
 */
using System.Text;
using System.Collections.Generic;

public class ResourcesStrings
{
    /// <summary>
    /// Concatenating the enum appends its member name, so SOFT gives "Prefabs/FX/MoneyFlySOFT".
    /// </summary>
    public static string GetMoneyFlyFXPrefabPath(EMoneyType type)
    {
        return "Prefabs/FX/MoneyFly" + type;
    }

    /// <summary>
    /// Returns the current value of the matching small currency icon field, so reassigning those
    /// public fields changes the result.
    /// </summary>
    public static string GetMoneyIconSpriteName(EMoneyType type)
    {
		switch (type)
		{
			case EMoneyType.SOFT:
				return IngameSoftCurrencyIcnSpriteName;
			case EMoneyType.HARD:
				return IngameHardCurrencyIcnSpriteName;

			// Any type other than SOFT or HARD quietly gives an empty string, with nothing logged,
			// unlike the big-icon variant below.
			default:
				return string.Empty;
		}
    }

    /// <summary>
    /// The icon in one of its styles: the style fills the name's {0} slot, if it has one.
    /// </summary>
    public static string GetMoneyIconSpriteName(EMoneyType type, int style)
        => string.Format(GetMoneyIconSpriteName(type), style);

    /// <summary>
    /// The switch has no default branch, so an unmatched type falls through to the error log and
    /// the empty return below.
    /// </summary>
    public static string GetMoneyBigIconSpriteName(EMoneyType type)
    {
		switch (type)
        {
			case EMoneyType.SOFT:
				return IngameSoftCurrencyBigIcnSpriteName;
			case EMoneyType.HARD:
				return IngameHardCurrencyBigIcnSpriteName;
		}

        // Reached only for types other than SOFT and HARD; callers still get an empty string
        // rather than an exception.
        SyvaNix.Common.LogWraper.LogError("GetIconWithMoneyType wrong Money Type!");
        return string.Empty;
    }

    #region Sound background

    /// <summary>
    /// Like every sfx field here, this is a folder-relative path with no file extension; the folder
    /// prefix must stay part of the string.
    /// </summary>
    public static string sfx_gameTheme = "SFX/background_game";

    #endregion

    #region SFX GUI

    public static string sfx_buttonClick = "SFX/ui_button_click";
    public static string sfx_alertShow = "SFX/open_alert";
    public static string sfx_snap = "SFX/SnapSFX";
    public static string sfx_lotteryDoorKnock = "SFX/ui_lottery_door_knocking";
    public static string sfx_lotteryDoorBreak = "SFX/ui_lottery_door_break";
    public static string sfx_freeRewardBoxBreak = "SFX/ui_free_rewars_box_break";
    public static string sfx_buySkin = "SFX/buy_skin";
    public static string sfx_CardWithMoney_Show = "SFX/ui_card_with_money_show";

    #endregion

    #region SFX Ingame character

    /// <summary>
    /// Six entries, so valid indexes run 0 to 5; any other index throws IndexOutOfRangeException.
    /// </summary>
    public static string[] sfx_ZombieIdles = new string[]
    {
        "SFX/ZombieIdle_1",
        "SFX/ZombieIdle_2",
        "SFX/ZombieIdle_3",
        "SFX/ZombieIdle_4",
        "SFX/ZombieIdle_5",
        "SFX/ZombieIdle_6"
    };

    #endregion

    #region SFX Game

    public static string sfx_beginGame = "SFX/BeginGameSFX";

    #endregion

    #region SFX CoinSpot
    public static string sfx_pickupCoin = "SFX/PickUpCoin";
    #endregion

    #region SFX Unit-boss abilities and actions

    public static string sfx_pickupWeapon = "SFX/PickUpWeapon";

    public static string sfx_kingAppear = "SFX/KingAppear";

    /// <summary>
    /// The numeric prefixes in these paths are part of the asset names, so each string has to match
    /// its file name exactly, dots included.
    /// </summary>
    public static string sfx_GrenadeActivate = "SFX/1.Grenade.Activate";
    public static string sfx_GrenadeExplosion = "SFX/2.Grenade.Explosion";

    public static string sfx_FireBoostActivate = "SFX/3.FireBoost.Activate";
    public static string sfx_FireBoostShot = "SFX/4.FireBoost.Shot";

    public static string sfx_BazookaActivate = "SFX/5.Bazooka.Activate";
    public static string sfx_BazookaShot = "SFX/6.Bazooka.Shot";
    public static string sfx_BazookaExplosion = "SFX/7.Bazooka.Explosion";

    public static string sfx_TankActivate = "SFX/8.Tank.Activate";
    public static string sfx_TankShot = "SFX/9.Tank.Shot";
    public static string sfx_TankExplosion = "SFX/10.Tank.Explosion";
    /// <summary>
    /// The "10.1" and "15.1" style prefixes sit beside the whole-number ones and are matched as
    /// literal text, with no ordering implied by the code.
    /// </summary>
    public static string sfx_TankDeathExplosion = "SFX/10.1.Tank.DeathExplosion";

    public static string sfx_SalivanDead = "SFX/11.Salivan.Dead";

    public static string sfx_JumpActivate = "SFX/12.Jump.Activate";
    public static string sfx_JumpLanding = "SFX/13.Jump.LandingExplosion";

    public static string sfx_CircleActivate = "SFX/14.Circle.Activate";

    public static string sfx_TremorsActivate = "SFX/15.Tremors.Activate";
    public static string sfx_TremorsExplosion = "SFX/15.1.Tremors.Explosion";

    public static string sfx_RockDead = "SFX/17.Rock.Dead";
    public static string sfx_WhisperDead = "SFX/61.Whisper.Dead";

    public static string sfx_TurretActivate = "SFX/18.Turret.Activate";
    public static string sfx_TurretShot = "SFX/19.Turret.Shot";
    public static string sfx_TurretDead = "SFX/20.Turret.DeadExplosion";

    public static string sfx_TrapActivate = "SFX/21.Trap.Activate";
    public static string sfx_TrapExplosion = "SFX/22.Trap.Explosion";

    public static string sfx_MineActivated = "SFX/23.Mine.Activated";
    public static string sfx_MineExplosion = "SFX/24.Mine.Explosion";
    public static string sfx_MinePoisonedExplosion = "SFX/25.MinePoisoned.Explosion";

    public static string sfx_FlamethrowerActivation = "SFX/26.Flamethrower.Activation";
    public static string sfx_FlamethrowerShot = "SFX/27.Flamethrower.Shot";

    public static string sfx_CJDead = "SFX/28.CJ.Dead";

    public static string sfx_DronesActivated = "SFX/29.Drones.Activated";

    public static string sfx_Regen = "SFX/30.Regen";

    public static string sfx_VirusActivated = "SFX/31.Virus.Activated";
    public static string sfx_VirusExplosion = "SFX/32.Virus.Explosion";

    public static string sfx_HealingActivated = "SFX/33.Healing.Activated";

    public static string sfx_StimulantActivated = "SFX/34.Stimulant.Activated";

    public static string sfx_DoctorPDead = "SFX/35.DoctorP.Dead";

    public static string sfx_LootboxDropSlot = "SFX/36.Lootbox.DropSlot";
    public static string sfx_LootboxTimerActivated = "SFX/37.Lootbox.TimerActivated";
    public static string sfx_LootboxOpen = "SFX/38.Lootbox.Open";

    public static string sfx_ShopBuyMoneyHard = "SFX/39.Shop.BuyMoneyHard";
    public static string sfx_ShopBuyMoneySoft = "SFX/40.Shop.BuyMoneySoft";
    public static string sfx_ShopBuyLootbox = "SFX/41.Shop.BuyLootbox";

    public static string sfx_PerkSetup = "SFX/42.Perk.Setup";

    public static string sfx_RoundResultWin = "SFX/43.RoundResult.Win";
    public static string sfx_RoundResultDefeat = "SFX/44.RoundResult.Defeat";
    public static string sfx_RoundResultDraw = "SFX/45.RoundResult.Draw";

    public static string sfx_ControlPointCapturingLoop = "SFX/46.ControlPoint.CapturingLoop";
    public static string sfx_ControlPointCapturing = "SFX/47.ControlPoint.Capturing";

    public static string sfx_RoundResultMedal = "SFX/48.RoundResult.Medal";
    public static string sfx_RoundResultProfit = "SFX/49.RoundResult.Profit";
    public static string sfx_LevelUp = "SFX/50.LevelUp";

    public static string sfx_RegenLoop = "SFX/51.RegenLoop";
    public static string sfx_PerkOpen = "SFX/52.Perk.Open";

    public static string sfx_ArmorActivated = "SFX/53.Armor.Activated";

    public static string sfx_StunningChuckActivate = "SFX/54.StunningChuck.Activate";
    public static string sfx_StunningChuckShot = "SFX/55.StunningChuck.Shot";

    public static string sfx_IncendiaryChuckActivate = "SFX/56.IncendiaryChuck.Activate";
    public static string sfx_IncendiaryChuckShot = "SFX/57.IncendiaryChuck.Shot";

    public static string sfx_TitaniumChuckActivate = "SFX/58.TitaniumChuck.Activate";
    public static string sfx_TitaniumChuckShot = "SFX/59.TitaniumChuck.Shot";

    public static string sfx_InvisibilityActivate = "SFX/60.Invisibility.Activate";

    public static string sfx_BjorgDead = "SFX/69.Bjorg.Dead";
    public static string sfx_BjorgRam = "SFX/70.Bjorg.Ram";
    public static string sfx_BjorgAxeShot = "SFX/71.Bjorg.Axe.Shot";
    public static string sfx_BjorgAxeHit = "SFX/72.Bjorg.Axe.Hit";
    public static string sfx_BjorgRage = "SFX/73.Bjorg.Rage";
    public static string sfx_BjorgBerserk = "SFX/74.Bjorg.Berserk";

    public static string sfx_PickupBuffDamage = "SFX/75.Pickup_Buff_Damage";
    public static string sfx_PickupBuffShootTime = "SFX/76.Pickup_Buff_ShootTime";
    public static string sfx_PickupBuffArmor = "SFX/77.Pickup_Buff_Armor";

    #endregion

    #region SFX GUI

    /// <summary>
    /// The music clips sit in a Music subfolder under SFX, unlike the flat numbered clips.
    /// </summary>
    public static string sfx_Music_tutorial = "SFX/Music/Music_tutorial";
    public static string sfx_Music_lobby = "SFX/Music/Music_lobby";
    public static string sfx_Music_battle_1 = "SFX/Music/Music_battle_1";
    public static string sfx_Music_battle_2 = "SFX/Music/Music_battle_2";
    public static string sfx_Music_battle_3 = "SFX/Music/Music_battle_3";

    public static string sfx_DailyQuestsProgressChanging = "SFX/62.DailyQuests.ProgressChanging";
    public static string sfx_DailyQuestsTaskCompleted = "SFX/63.DailyQuests.TaskCompleted";

    public static string sfx_PerkLevelUp = "SFX/64.PerkLevelUp";
    public static string sfx_NewLeague = "SFX/65.NewLeague";

    public static string sfx_WeaponBuy = "SFX/66.WeaponBuy";
    public static string sfx_WeaponUpgrade = "SFX/67.WeaponUpgrade";

    public static string sfx_SkinBuy = "SFX/68.SkinBuy";

    #endregion

    #region SFX Phrases

    /// <summary>
    /// The spoken phrases sit in their own Phrases subfolder, so these paths carry no numeric
    /// prefix.
    /// </summary>
    public static string sfx_Phrases_Battle_begin = "SFX/Phrases/Battle_begin";
    public static string sfx_Phrases_Battle_defeat = "SFX/Phrases/Battle_defeat";
    public static string sfx_Phrases_Battle_double_kill = "SFX/Phrases/Battle_double_kill";
    public static string sfx_Phrases_Battle_rules = "SFX/Phrases/Battle_rules";
    public static string sfx_Phrases_Battle_victory = "SFX/Phrases/Battle_victory";
    public static string sfx_Phrases_Choose_cj = "SFX/Phrases/Choose_cj";
    public static string sfx_Phrases_Choose_pills = "SFX/Phrases/Choose_pills";
    public static string sfx_Phrases_Choose_rock = "SFX/Phrases/Choose_rock";
    public static string sfx_Phrases_Choose_sullivan = "SFX/Phrases/Choose_sullivan";
    public static string sfx_Phrases_Choose_whisper = "SFX/Phrases/Choose_whisper";
    /// <summary>
    /// The field name ends in "bjork" while its path ends in "Choose_bjorg"; callers use the field
    /// name and the loader uses the path.
    /// </summary>
    public static string sfx_Phrases_Choose_bjork = "SFX/Phrases/Choose_bjorg";
    public static string sfx_Phrases_Cj_gotcha = "SFX/Phrases/Cj_gotcha";
    public static string sfx_Phrases_Pills_virus = "SFX/Phrases/Pills_virus";
    public static string sfx_Phrases_Rock_rage = "SFX/Phrases/Rock_rage";
    public static string sfx_Phrases_Salivan_boom = "SFX/Phrases/Salivan_boom";
    public static string sfx_Phrases_Whisper_head_shot = "SFX/Phrases/Whisper_head_shot";
    public static string sfx_Phrases_Bjorg_axe = "SFX/Phrases/Bjorg_axe";

    #endregion

    #region FX

    /// <summary>
    /// The path contains spaces and parentheses, which have to match the prefab's name exactly.
    /// </summary>
    public static string fx_fireBoost = "FX/FX_Prefabs/Ability_2_FX (Salivan_BurstFire)";

    public static string fx_StunFX = "FX/FX_Prefabs/StunFX";

    #endregion

    #region GUI and Icons

    /// <summary>
    /// Ends with a slash because the prefab path builders below place the object type straight
    /// after it.
    /// </summary>
    public static string GameWorldObjectsPrefabsFolderPath = "Prefabs/GameWorldObjects/";
    public static string WeaponsPrefabsFolderPath = "Prefabs/Weapons/";
    public static string SearchGameUIPrefabPath = "Prefabs/UI/ModalWindows/SearchGameUI";

    /// <summary>
    /// Uses the enum's numeric value: a hero type worth 2 with skin 3 gives "hero_icon_2_3".
    /// </summary>
    public static string GetRenderedSkinSpriteName(EHeroType heroType, int skinId)
        => string.Format("hero_icon_{0}_{1}", (int)heroType, skinId);

    /// <summary>
    /// Uses the skin enum's numeric value, not its name.
    /// </summary>
    public static string GetRenderedSkinSpriteName(ESkinType skinType)
        => string.Format("skin_icon_{0}", (int)skinType);

    /// <summary>
    /// A weapon type worth 5 gives "weapon_5".
    /// </summary>
    public static string GetRenderedWeaponSpriteName(EWeaponType weaponId)
        => string.Format("weapon_{0}", ((int)weaponId).ToString());

    /// <summary>
    /// Returns the bare member name, so SOFT gives "SOFT".
    /// </summary>
    public static string GetRenderedMoneySpriteName(EMoneyType type)
        => type.ToString();

    /// <summary>
    /// For Soft this gives "SoftBig".
    /// </summary>
    public static string GetRenderedMoneyBigSpriteName(EMoneyType type)
        => string.Format("{0}Big", type.ToString());

    /// <summary>
    /// The day number is inserted as given, with no range check: day 1 gives "daily_bonus_icon_1".
    /// </summary>
    public static string GetDailyBonusSpriteName(int dayNumber)
        => string.Format("daily_bonus_icon_{0}", dayNumber);

    public static string GetShopItemSpriteName(int shopItemId)
        => string.Format("shop_item_{0}", shopItemId);

    public static string GetLootboxSpriteName(int lootboxId)
        => string.Format("lootbox_{0}", lootboxId);

    public static string GetLootboxOpenSpriteName(int lootboxId)
        => string.Format("lootbox_{0}_open", lootboxId);

    public static string GetEffectSpriteName(int effectIndex)
        => string.Format("icon_effect_{0}", effectIndex);

    /// <summary>
    /// Uses the game mode's numeric value, like the weapon and perk icon names.
    /// </summary>
    public static string GetGameModeSpriteName(EGameModeType gameModeType)
        => string.Format("icon_game_mode_{0}", ((int)gameModeType).ToString());

    /// <summary>
    /// The id goes in unchanged, so map 3 gives "map_image_3".
    /// </summary>
    public static string GetGameMapSpriteName(int gameMapId)
        => string.Format("map_image_{0}", gameMapId.ToString());

    /// <summary>
    /// Normalises the avatar text before building the name: null gives "player_avatar_0", " 7 "
    /// gives "player_avatar_7", and "   " also gives "player_avatar_0".
    /// </summary>
    public static string GetPlayerAvatarSpriteName(string avatar)
    {
        // A null avatar is replaced first, because calling Trim on null would throw.
        avatar = string.IsNullOrEmpty(avatar) ? string.Empty : avatar;

        avatar = avatar.Trim();

        // A string made only of whitespace is empty after trimming, so it falls back to "0" here
        // too.
        if (string.IsNullOrEmpty(avatar))
        {
            avatar = "0";
        }

        return string.Format("player_avatar_{0}", avatar);
    }

    /// <summary>
    /// Shared by every call to GetWeapon3dIconPrefabPath, which clears it before each use, so its
    /// contents last only until the next call.
    /// </summary>
    private static StringBuilder weapon3dIconPrefabPathStringBuilder = new StringBuilder();

    /// <summary>
    /// Same numeric hero type and skin scheme as the rendered skin icon, with a different prefix.
    /// </summary>
    public static string GetHeroAvatarSpriteName(EHeroType heroType, int skinId)
        => string.Format("hero_avatar_{0}_{1}", (int)heroType, skinId);

    public static string GetPerkIconSpriteName(EPerkType perkId)
        => string.Format("perk_icon_{0}", ((int)perkId).ToString());

    /// <summary>
    /// Formats the rarity by member name and adds a fixed "_2" suffix.
    /// </summary>
    public static string GetPerkBg2SpriteName(EPerkRare perkRare)
        => string.Format("perk_bg_{0}_2", perkRare.ToString());

    /// <summary>
    /// Numeric perk value, so a perk worth 4 gives "perk_game_icon_4".
    /// </summary>
    public static string GetPerkGameUIIconSpriteName(EPerkType perkId)
        => string.Format("perk_game_icon_{0}", (int)perkId);

    public static string GetAbilityIconSpriteName(int abilityId)
        => string.Format("icon_ability_{0}", abilityId);


	/// <summary>
	/// Paired with GetMinimapContentSpriteName below; the two names differ only by the "_content"
	/// suffix.
	/// </summary>
	public static string GetMinimapSpriteName(int mapId)
    {
        return string.Format("map_{0}", mapId);
    }

    public static string GetMinimapContentSpriteName(int mapId)
    {
        return string.Format("map_{0}_content", mapId);
    }


	/// <summary>
	/// Builds the path in the shared builder: weapon 12 gives "Prefabs/UI/Weapon3dIcons/12".
	/// </summary>
	public static string GetWeapon3dIconPrefabPath(int weaponId)
    {
        // Empties the builder first, because it keeps the previous call's text; without this, a
        // second call would append onto the old path.
        weapon3dIconPrefabPathStringBuilder.Remove(0, weapon3dIconPrefabPathStringBuilder.Length);

        // ToString creates a new string, so clearing the builder on a later call does not change a
        // path that was already returned.
        return weapon3dIconPrefabPathStringBuilder
            .Append("Prefabs/UI/Weapon3dIcons/")
            .Append(weaponId.ToString())
            .ToString()
            ;
    }

    /// <summary>
    /// Role by member name with a fixed "_1" skin suffix; the overload below takes the suffix from
    /// the skin type's numeric value.
    /// </summary>
    public static string GetUnit3dIconPrefabPath(EPlayerRoleType role)
        => string.Format("Prefabs/UI/Units3dIcons/{0}_1", role.ToString());

    /// <summary>
    /// Forwards the enum's numeric value, so it yields the same path as the int overload for that
    /// number.
    /// </summary>
    public static string GetWeapon3dIconPrefabPath(EWeaponType weaponType)
        => GetWeapon3dIconPrefabPath((int)weaponType);

    /// <summary>
    /// A role named X with a skin type worth 3 gives "Prefabs/UI/Units3dIcons/X_3".
    /// </summary>
    public static string GetUnit3dIconPrefabPath(EPlayerRoleType role, ESkinType skinType)
        => string.Format("Prefabs/UI/Units3dIcons/{0}_{1}", role.ToString(), (int)skinType);

    /// <summary>
    /// Shares the Units3dIcons folder with the unit icons but uses a "hero_" prefix and numeric
    /// hero type and skin.
    /// </summary>
    public static string GetHeroModelForUIPrefabPath(EHeroType heroType, int skinId)
        => string.Format("Prefabs/UI/Units3dIcons/hero_{0}_{1}", (int)heroType, skinId);

    /// <summary>
    /// Hero type 1 with skin 2 gives "Prefabs/GameWorldObjects/Player/Skins/Skin_1_2".
    /// </summary>
    public static string GetHeroSkinForPrefabPath(EHeroType heroType, int skinId)
        => string.Format("{0}Player/Skins/Skin_{1}_{2}", GameWorldObjectsPrefabsFolderPath, (int)heroType, skinId);

    /// <summary>
    /// The object type name fills both the folder and the file prefix: type X with id 4 gives
    /// "Prefabs/GameWorldObjects/X/X_4".
    /// </summary>
    public static string GetPrefabPath(EObjectType objectType, int prefabId)
        => string.Format("{0}{1}/{1}_{2}", GameWorldObjectsPrefabsFolderPath, objectType.ToString(), prefabId.ToString());

    /// <summary>
    /// string.Format writes both enums by member name and adds the pickup type as a subfolder:
    /// object X, pickup Y, id 2 gives "Prefabs/GameWorldObjects/X/Y/X_2".
    /// </summary>
    public static string GetPickupPrefabPath(EObjectType objectType, EPickupType pickupType, int prefabId)
        => string.Format("{0}{1}/{2}/{1}_{3}", GameWorldObjectsPrefabsFolderPath, objectType, pickupType, prefabId);

    /// <summary>
    /// The settings screen and the death screen use the same control type's numeric value under
    /// different prefixes.
    /// </summary>
    public static string GetSettingGameControllIconSpriteName(EGameControllsType gameControllType)
        => string.Format("icn_setting_game_controll_{0}", ((int)gameControllType).ToString());

    public static string GetDeathScreenGameControllIconSpriteName(EGameControllsType gameControllType)
        => string.Format("icn_death_screen_game_controll_{0}", ((int)gameControllType).ToString());


	/// <summary>
	/// The alert images all sit under the AlertViewImages folder with no file extension.
	/// </summary>
	public static string AV_changeControl_TexurePath = "AlertViewImages/change_control";
	public static string AV_maintenanceWork_TexurePath = "AlertViewImages/maintenance";
	public static string AV_noConnection_TexurePath = "AlertViewImages/no_connection";
	public static string AV_commonError_TexurePath = "AlertViewImages/common_error";
	public static string AV_naSoft_TexurePath = "AlertViewImages/na_soft";
	public static string AV_naHard_TexurePath = "AlertViewImages/na_hard";

	public static string AV_softForVideoAd_TexturePath = "AlertViewImages/soft_video_ad";
	public static string AV_hardForVideoAd_TexturePath = "AlertViewImages/hard_video_ad";

	public static string AV_moreMoneyHard_TexurePath = "AlertViewImages/more_money_hard";
	public static string AV_softX2_TexurePath = "AlertViewImages/soft_x2";
	public static string AV_startGameBoost_TexurePath = "AlertViewImages/start_game_boost";
	public static string AV_hardX2_TexurePath = "AlertViewImages/hard_x2";
	public static string AV_restorePurchasesSuccess_TexurePath = "AlertViewImages/restore_purchases_success";
	public static string AV_rateus_happy = "AlertViewImages/rateus_happy";
	public static string AV_rateus_sad = "AlertViewImages/rateus_sad";

	/// <summary>
	/// Read by both GetMoneyIconSpriteName and GetMoneyBigIconSpriteName when they run, so
	/// reassigning these public fields changes what those methods return.
	/// </summary>
	public static string IngameSoftCurrencyIcnSpriteName = "icon_currency_soft_1";
	public static string IngameSoftCurrencyBigIcnSpriteName = "icon_currency_soft_big_1";

	public static string IngameHardCurrencyIcnSpriteName = "icon_currency_hard_1";
	public static string IngameHardCurrencyBigIcnSpriteName = "icon_currency_hard_big_1";

	/// <summary>
	/// Fixed icon names with no id part; the rating icon's capital "I" is part of its name.
	/// </summary>
	public static string ExpPointIconSpriteName = "icon_exp";
	public static string RatingPointIconSpriteName = "Icon_cup_1";

	public static string AdsIcon = "icn_ads";
	public static string PremiumIcon = "icn_premium";
	public static string NoAdsRewardItem = "noads_item";

	public static string MedKitIcon = "icn_medkit";
	public static string ShootTimeIcon = "icn_shoottime";
	public static string ArmorIcon = "icn_armor";
	public static string DamageIcon = "icn_damage";

    #endregion

    #region Leagues

    /// <summary>
    /// These are prefixes only; they do not end in an id.
    /// </summary>
    public static string LeagueMiniIconPrefix = "league_icon_mini_";
    public static string LeagueBigIconPrefix = "league_icon_big_";

    /// <summary>
    /// Uses the league id directly, with no tier lookup.
    /// </summary>
    public static string GetLeagueIconSpriteName(int leagueId)
    {
        return string.Format("league_{0}", leagueId);
    }

    /// <summary>
    /// League 7 falls in tier 2, so with isLeft true this gives "tier_2_left"; an id outside every
    /// range gives tier 0, e.g. "tier_0_right".
    /// </summary>
    public static string GetLeagueWingsSpriteName(int leagueId, bool isLeft)
    {
        var tier = GetLeagueTier(leagueId);
        return string.Format("tier_{0}_{1}", tier, isLeft ? "left" : "right");
    }

    /// <summary>
    /// League 12 falls in tier 3 and gives "tier_3_ribbon".
    /// </summary>
    public static string GetLeagueRibbonSpriteName(int leagueId)
    {
        var tier = GetLeagueTier(leagueId);
        return string.Format("tier_{0}_ribbon", tier);
    }

    /// <summary>
    /// Each pair is an inclusive id range, first to last, and a range's tier is its position plus
    /// one: 1–5 is tier 1, 6–10 is tier 2 and 11–16 is tier 3.
    /// </summary>
    private static KeyValuePair<int, int>[] leaguesTiers = new KeyValuePair<int, int>[]
    {
        new KeyValuePair<int, int>(1, 5),
        new KeyValuePair<int, int>(6, 10),
        new KeyValuePair<int, int>(11, 16)
    };

    /// <summary>
    /// Scans the ranges in array order and returns on the first one that contains the id, so where
    /// ranges overlap the earlier one wins.
    /// </summary>
    private static int GetLeagueTier(int leagueId)
    {
        for (int i = 0, l = leaguesTiers.Length; i < l; i++)
        {
            if (leaguesTiers[i].Key <= leagueId && leagueId <= leaguesTiers[i].Value)
            {
                return i + 1;
            }
        }

        // Ids below 1 or above 16 match no range and give tier 0.
        return 0;
    }

    #endregion
}
