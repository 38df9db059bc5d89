/*
 * Skin shop cell that adds skin visuals to the base shop cell. It shows an icon for the skin
 * chosen from the player's card count, the level counter, and progress toward the next level as a
 * count and a slider. It then replaces the base title with the skin's own title.
 */
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class UISkinShopCell : UIGameFestShopCell {
    [SerializeField] protected UILevelCounterWidget uILevelCounterWidget;
	[SerializeField] protected Slider skinCardsSlider = null;
	[SerializeField] protected Image skinAvatarImage = null;
	[SerializeField] protected Text skinCardsCountText = null;
	
    //-------------------------------------------------------------------------------------------------------
	protected override void Setup() {
		base.Setup();

		// Setup sprites.
		IEntityItem item = this.currentShopItem.rewards.FirstOrDefault();
		// Only the first reward is read, and its subtype is the id passed to the inventory and
		// skin lookups.
		InventoryItem inventoryItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.Skin, item.GetEntitySubtype());
		
		int playerSkinCardsCount =  inventoryItem != null ? inventoryItem.GetEntityCount() : 0;
		SkinItem skinItem = GameObjectSingletone<SkinData>.Instance.GetNodefaultSkinItem(item.GetEntitySubtype(), playerSkinCardsCount);
		this.cellImageLabel.sprite = SpritesData.Instance.GetSkinIconSprite(skinItem.HeroType, skinItem.Id);

        uILevelCounterWidget.Setup(skinItem);

        InventoryItem inventorySkinItem = GameObjectSingletone<InventoryData>.Instance.GetItemByTypeAndId(EEntityType.InventorySkinLevel, skinItem.Id);
        int stack = inventorySkinItem != null ? inventorySkinItem.GetEntityCount() : 0;

        // A skin at max level has no next level data; the current level is shown instead.
        SkinItem nextLevelSkinItem = GameObjectSingletone<SkinData>.Instance.GetSkinItem(skinItem.HeroType, skinItem.Id, (int)skinItem.SkinLevel + 1) ?? skinItem;
        this.skinAvatarImage.sprite = SpritesData.Instance.GetHeroAvatarSprite(nextLevelSkinItem.HeroType, nextLevelSkinItem.Id);
		// Shows cards counted toward the next level: the total needed minus that level's own cost
		// is subtracted, and the result is floored at 0. Example: 30 cards, 40 needed in all and
		// 20 for this level show 10/20.
		int upgradeStack = Mathf.Clamp(stack - (nextLevelSkinItem.LevelRequiredAllCardsCount - nextLevelSkinItem.LevelRequiredCardsCount), 0, int.MaxValue);
		this.skinCardsCountText.InitializeLabelWithTextSafely(string.Format("{0}/{1}", upgradeStack, nextLevelSkinItem.LevelRequiredCardsCount));
		this.skinCardsSlider.value = upgradeStack / (float) nextLevelSkinItem.LevelRequiredCardsCount;

		// Runs after base.Setup, so it overrides the product name set there.
		this.titleTextLabel.InitializeLabelWithTextSafely(GameStrings.GetSkinTitleKey(skinItem.HeroType, skinItem.Id));
    }
}
