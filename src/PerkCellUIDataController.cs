/*
 * Fills a perk cell's progress label, slider and level label from inventory and perk data, and
 * switches its sprites between colored and greyscale materials. SetupPerk reads two inventory
 * entries for the perk id. The PERK_UPGRADE count is taken as the current level and the PERK count
 * as the cards collected. It then asks PerksData for the next level to pick between the locked,
 * maximum and in-progress views. SetupImages applies the background and icon sprites and tints the
 * other images by whether an upgrade entry exists. Both read the shared InventoryData and
 * PerksData singletons, so they reflect whatever those hold at call time.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PerkCellUIDataController {
    /// <summary>
    /// Returns true only when the collected cards cover the next level. setupView gets false for an
    /// unowned perk and the ready flag while in progress. At max level setupView is not called and
    /// setupViewMaxLevel runs instead.
    /// </summary>
    public static bool SetupPerk(PerkDataItem item, Text label, Slider slider, Text levelLabel, System.Action setupViewMaxLevel, System.Action<bool> setupView) {
        int count = 0;
        int stack = 0;
        
        InventoryItem upgradeCardItem = null;
        if (GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(EEntityType.PERK_UPGRADE, item.id)) {
            upgradeCardItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.PERK_UPGRADE, item.id);
        }

        InventoryItem perkItem = null;
        if (GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(EEntityType.PERK, item.id)) {
            perkItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.PERK, item.id);
        }

        // Missing either entry is treated as not owned: progress shows 0 against level 1's stack,
        // the slider is empty and the level label shows 0.
        if (upgradeCardItem == null || perkItem == null) {
            PerkDataItem nextlevelItem = GameObjectSingletone<PerksData>.Instance.GetPerk(item.id, 1);
            label.InitializeLabelWithTextSafely(string.Format("{0}/{1}", 0, nextlevelItem.stack));
            slider.value = 0;

            levelLabel.InitializeLabelWithTextSafely(count.ToString());
            
            setupView.SafeInvoke(false);
            return false;
        }

        count = (int) upgradeCardItem.EntityCount;
        stack = (int) perkItem.EntityCount;
        PerkDataItem nextLevelItem = GameObjectSingletone<PerksData>.Instance.GetPerk(item.id, count + 1);
        // No data for count + 1 means the perk is at its last level, so the slider is full and the
        // label shows the max text instead of a fraction.
        if (nextLevelItem == null) {
            setupViewMaxLevel.SafeInvoke();
            levelLabel.InitializeLabelWithTextSafely(count.ToString());
            label.InitializeLabelWithTextSafely(GameStrings.Common_Max);

            slider.value = 1;
            return false;
        }

        // Progress is measured inside the current level. With count 2, 12 cards, and required
        // counts of 10 for level 2 and 25 for level 3, the label shows 2/15 and the slider 2/15,
        // about 0.13.
        int requiredForPrevioiusLevel = GameObjectSingletone<PerksData>.Instance.GetRequaredPerkCardsCount(item.id, count);
        int requiredForCurrentLevel = GameObjectSingletone<PerksData>.Instance.GetRequaredPerkCardsCount(item.id, count + 1);
        stack -= requiredForPrevioiusLevel;
        requiredForCurrentLevel -= requiredForPrevioiusLevel;

        setupView.SafeInvoke(stack >= requiredForCurrentLevel);
        label.InitializeLabelWithTextSafely(string.Format("{0}/{1}", stack, requiredForCurrentLevel));
        slider.value = (float)stack / (float)requiredForCurrentLevel;
        levelLabel.InitializeLabelWithTextSafely(count.ToString());

        return stack >= requiredForCurrentLevel;
    }

    /// <summary>
    /// callback fires only when no upgrade entry exists, after the images have been greyed.
    /// </summary>
    public static void SetupImages(PerkDataItem item, Image bgImage, Image iconImage, Image[] coloredImages, System.Action callback) {
        bgImage.sprite = SpritesData.Instance.GetPerkBg2Sprite(item.Rarity);
        SpritesData.Instance.SetupColored(iconImage);
        iconImage.sprite = SpritesData.Instance.GetPerkIconSprite(item.id);

        bool hasItem = GameObjectSingletone<InventoryData>.Instance.HasItemByTypeAndId(EEntityType.PERK_UPGRADE, item.id);
        if (hasItem) {
            SetupColoredAtlasForSprites(coloredImages);
        } else {
            SetupGreyscaleAtlasForSprites(coloredImages);
            callback.SafeInvoke();
        }
    }

    public static void SetupColoredAtlasForSprites(Image[] allImages) {
        if (allImages != null && allImages.Length > 0) {
            for (int i = 0, allImagesLength = allImages.Length; i < allImagesLength; i++) {
                SpritesData.Instance.SetupColored(allImages[i]);
            }
        }
    }

    public static void SetupGreyscaleAtlasForSprites(Image[] allImages) {
        if (allImages != null && allImages.Length > 0) {
            for (int i = 0, allImagesLength = allImages.Length; i < allImagesLength; i++) {
                SpritesData.Instance.SetupGrayscale(allImages[i]);
            }
        }
    }

    /// <summary>
    /// objects must be non-null, since there is no guard here unlike the atlas helpers; every
    /// element is set to the same active state.
    /// </summary>
    public static void EnableObjects(GameObject[] objects, bool isEnable) {
        foreach (GameObject item in objects) {
            item.SetActive(isEnable);
        }
    }
}
