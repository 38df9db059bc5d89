/*
 * Fills a shop cell for one skin after the base reset. It sets the rendered skin icon and the
 * premium state. For a skin not yet unlocked, it shows a game-currency price when SkinShopData has
 * a matching shop item. Failing that, it shows a store price from an in-app product that covers
 * this skin, or else marks the skin not available. Unlocked skins show no price.
 */
using System.Collections.Generic;
using Extensions;

public class UISkinProductCell : UIShopProductCell
{	
	private SkinItem skinItem = null;
	public SkinItem SkinItem
	{
		get
		{
			return skinItem;
		}
	}
    
    public void Setup(SkinItem skinItem)
    {
        Setup();

        ESkinType skinType = skinItem.SkinType;
        this.skinItem = skinItem;

        productIconSprite.spriteName = ResourcesStrings.GetRenderedSkinSpriteName(skinType);
        productIconSprite.ScaleToFit(backgroundSprite.localSize, false);

        IsPremium = skinItem.IsPremium;

		if(GameObjectSingletone<SkinData>.Instance.CurrentUnlockedSkins.Contains((int) skinType) == false)
		{
			ShopItem shopItem = GameObjectSingletone<SkinShopData>.Instance.ShopItems.Find((ShopItem item) => {return item.Reward.rewardEntityType == (int) skinType;});
			
			if(shopItem != null)
			{
				SetPriceWithGameCurrency(shopItem.MoneyType, (int) shopItem.Price);
			}
			else
			{
				InAppPurchaseProduct product = InAppPurchasesManager.GetSufficientProduct(EEntityType.SKIN, new List<int> {(int) skinType});
				
				if( product != null)
				{
					SetPriceWithReal(product);
				}
				else
				{
					ShowNotAvailable();	
				}
			}
		}
    }
}
