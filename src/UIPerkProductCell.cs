/*
 * Fills a shop cell for one perk on top of the base cell's Setup reset. Below the required level
 * it shows only that level. Otherwise it finds the perk's shop item by reward type. If none of the
 * perk is owned, it shows a game-currency price, or not-available when there is no shop item. If
 * some is owned, it shows an owned/max count.
 */
using UnityEngine;
using Extensions;

public class UIPerkProductCell : UIShopProductCell 
{
	private PerkItem perkItem = null;
	public PerkItem PerkItem
	{
		get
		{
			return perkItem;
		}
	}
	
	private ShopItem perkShopItem = null;
	public ShopItem PerkShopItem
	{
		get
		{
			return perkShopItem;
		}
	}
	
	public void Setup(PerkItem perkItem)
	{
		Setup();		
		this.perkItem = perkItem;
		
		productIconSprite.spriteName = ResourcesStrings.GetPerkIconSpriteName(perkItem.PerkType);
		productIconSprite.ScaleToFit(backgroundSprite.localSize, false);
		
		// requredLevel must be set before ShowRequiredLevel runs further down, because that method
		// formats this value into its label.
		requredLevel = (int) perkItem.RequiredLevel;
		IsPremium = perkItem.isPremium;
		 
		if(perkItem.IsAvailableByRequiredLevel)
		{
			perkShopItem = GameObjectSingletone<PerkShopData>.Instance.ShopItems.Find((ShopItem shopItem) => {return shopItem.Reward.rewardEntityType == (int) perkItem.PerkType;});
			
			if(perkItem.Count == 0)
			{
			
				if(perkShopItem != null)
				{
					SetPriceWithGameCurrency(perkShopItem.MoneyType, (int) perkShopItem.Price);
				}
				else
				{
					ShowNotAvailable();	
				}
			}
			else
			{	
                // With no shop item the maximum stays 0, so 3 owned reads "3/0".
                int maxCount = 0;
                if (perkShopItem != null)
                {
                    maxCount = (int)perkShopItem.Reward.RewardEntityCount;
                }

				ShowCount(perkItem.Count, maxCount);
			}
		}
		else
		{
			ShowRequiredLevel();
		}
	}
}
