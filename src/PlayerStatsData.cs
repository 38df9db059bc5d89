/*
 * Computes a hero's shown health and speed from hero data, perks and the equipped skin, and feeds
 * stat bars to the UI. Setting HeroType loads hero data and recalculates both stats, while setting
 * SkinId recalculates health only. The calculations do nothing until hero data is loaded, so
 * setting SkinId before HeroType still ends consistent.
 */
using Extensions.WidgetsInitializationExtensions;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatsData
{
    private int weaponId = -1;
    public int WeaponId
    {
        get
        {
            return weaponId;
        }
        set
        {
            weaponId = value;
        }
    }

    private EHeroType heroType;
    public EHeroType HeroType
    {
        get
        {
            return heroType;
        }
        set
        {
            heroType = value;
            HeroDataItem = HeroesData.Instance.GetHeroData(heroType);
            UpdatePlayerData();
        }
    }

    private HeroItem heroDataItem;
    public HeroItem HeroDataItem
    {
        get
        {
            return heroDataItem;
        }
        set
        {
            heroDataItem = value;
        }
    }

    private int skinId;
    public int SkinId
    {
        get
        {
            return skinId;
        }

        set
        {
            skinId = value;
            CalculatePlayerHealth();
        }
    }
    
    public int BaseHealth { get; set; }
    public int Health { get; set; }
    public int PerkHealthUpgrade { get; set; }
    public int SkinHealthUpgrade { get; set; }
    public int MaxHealth { get; set; }

    public float BaseSpeed { get; set; }
    public float Speed { get; set; }
    public float PerkSpeedUpgrade { get; set; }
    public float MaxSpeed { get; set; }

    /// <summary>
    /// Health and speed return the computed totals. Kill distance uses the weapon currently
    /// selected in WeaponData rather than WeaponId, adds the hero's perk upgrade and returns 0
    /// without a weapon; other keys go to AbilitiesData.
    /// </summary>
    public float GetPerkValue(PerkDataItem perkItem, string key)
    {
        switch (key)
        {
            case "PLAYER.HEALTH":
                return Health;
            case "PLAYER.SPEED":
                return Speed;
            case "WEAPON.KILL_DISTANCE":
                WeaponItem weaponItem = WeaponData.Instance.GetWeapon(WeaponData.Instance.CurrentWeaponId);
                if (weaponItem == null) return 0f;
                float upgrade = PerksData.Instance.GetPerkUpgrade(heroType, key);
                return weaponItem.KillDistance + upgrade;
            default:
                return AbilitiesData.Instance.GetAbilityWithPerkUpgrade(perkItem, HeroType, key);
        }
    }

    public void UpdatePlayerData()
    {
        CalculatePlayerHealth();
        CalculatePlayerSpeed();
    }

    private void CalculatePlayerHealth()
    {
        if (heroDataItem == null) return;

        // Health sums the hero base, the perk upgrade truncated to int and the skin bonus: base
        // 1000, perk 150.7 and skin 50 give 1200. MaxHealth is the hero's UI cap, not this sum.
        BaseHealth = heroDataItem.maxHealth;

        string perkHealthKey = string.Format("PLAYER.{0}", "HEALTH");
        PerkHealthUpgrade = (int)PerksData.Instance.GetPerkUpgrade(heroType, perkHealthKey);

        SkinHealthUpgrade = GetSkinHealthUpgrade();
        Health = BaseHealth + PerkHealthUpgrade + SkinHealthUpgrade;
        MaxHealth = heroDataItem.uiMaxHealth;
    }

    private int GetSkinHealthUpgrade()
    {
        InventoryItem skinItem = InventoryData.Instance.GetItemByTypeAndId(EEntityType.SKIN, SkinId);
        // The skin's inventory count serves as its level, and an unowned skin counts as level 0.
        int level = (skinItem != null) ? skinItem.GetEntityCount() : 0;
        return (int)SkinData.CalculateSkinHeroModify(HeroType, SkinId, level, "HEALTH");
    }

    private void CalculatePlayerSpeed()
    {
        if (heroDataItem == null) return;

        BaseSpeed = heroDataItem.baseSpeed;

        string perkSpeedKey = string.Format("PLAYER.{0}", "SPEED");

        PerkSpeedUpgrade = PerksData.Instance.GetPerkUpgrade(heroType, perkSpeedKey);
        // Speed is base plus perk upgrade, kept as a float; MaxSpeed is the hero's UI cap.
        Speed = BaseSpeed + PerkSpeedUpgrade;
        MaxSpeed = heroDataItem.uiMaxSpeed;
    }

    public static void SetupParameterUi(float currentValue, float maxValue, float additionalValue, Text titleText, string title, Text valueText, Slider defaultSlider, Slider positiveSlider)
    {
        // initializing title
        titleText.InitializeLabelWithTextSafely(title);

        // initializing sliders
        float defaultPercentValue = currentValue / maxValue;
        // The smaller fraction goes to defaultSlider and the larger to positiveSlider, so a
        // negative bonus still draws. With current 800 and max 1000, a bonus of 200 gives 0.8 and
        // 1.0, and a bonus of -100 gives 0.7 and 0.8. A zero maxValue yields infinite or NaN
        // fractions.
        float perkPercentValue = (currentValue + additionalValue) / maxValue;
        if (defaultPercentValue < perkPercentValue)
        {
            defaultSlider.value = defaultPercentValue;
            positiveSlider.value = perkPercentValue;
        }
        else
        {
            defaultSlider.value = perkPercentValue;
            positiveSlider.value = defaultPercentValue;
        }

        // initializing value
        string additionalColorString = (additionalValue != 0f) ? string.Format("  <color=#FFA200>{0}</color>", ((additionalValue > 0f) ? "+" + additionalValue : additionalValue.ToString())) : string.Empty;
        string valueString = string.Format("{0}{2}", currentValue, maxValue, additionalColorString);
        valueText.InitializeLabelWithTextSafely(valueString);
    }

    private float GetPerkMaxValue(string key)
    {
        PerkDataItem[] heroPerks = PerksData.Instance.GetPerkDatas(heroType, key);
        if (heroPerks.Length == 0) return 0;
        // Concatenating a single 0 sets a floor of 0 for the maximum level; levels 1, 3 and 2
        // select the level-3 perk, and its parameter for key is returned.
        int maxPerkLevel = heroPerks.Select(heroPerk => heroPerk.lvlPerk).Concat(new int[1]).Max();
        PerkDataItem maxLevelHeroPerk = heroPerks.First(p => p.lvlPerk == maxPerkLevel);
        return (maxLevelHeroPerk != null && maxPerkLevel != 0) ? maxLevelHeroPerk.PerksParams[key] : 0;
    }
}
