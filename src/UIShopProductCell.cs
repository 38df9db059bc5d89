/*
 * Base shop cell that shows one product's state through optional groups: price in real or game
 * currency, no-ads badge, premium, count, required level and not-available, plus selection and
 * used markers. Setup hides all of these and resets the flags, and subclasses then call the Show
 * and Set methods they need. Most group methods do nothing when their group reference is
 * unassigned. IsSelected and IsUsed animate their markers with tweens, and the background sprite
 * follows selection and premium state. Taps reach listeners through onCellClickDelegates, with the
 * cell passed as sender.
 */
using UnityEngine;
using Extensions;

public class UIShopProductCell : CachedMonoBehaviour
{
	public delegate void OnShopProductCellClickDelegate( UIShopProductCell sender );
	public OnShopProductCellClickDelegate onCellClickDelegates = null;

	[SerializeField]
	protected UISprite productIconSprite = null;

	[SerializeField]
	protected UISprite backgroundSprite;
	
	[SerializeField]
	protected GameObject countGroup = null;
	[SerializeField]
	protected UILabel countUILabel = null;
	
	[SerializeField]
	protected GameObject priceGroup = null;		
	[SerializeField]
	protected UIIconTitleWidget priceWidget = null;

	[SerializeField]
	protected GameObject premiumGroup = null;

	[SerializeField]
	protected GameObject requiredLevelGroup = null;
	[SerializeField]
	protected UILabel requiredLvlTitleUILabel = null;
	
	[SerializeField]
	protected GameObject noAdsGroup = null;
	[SerializeField]
	protected UILabel noAdsTitleUILabel = null;
	
	[SerializeField]
	protected UISprite selectedFrameSprite = null;
	
	[SerializeField]
	protected UISprite usedIconSprite = null;

	[SerializeField]
	protected GameObject notAvailableGroup = null;
	[SerializeField]
	protected UILabel notAvailableUILabel = null;

	/// <summary>
	/// ShowRequiredLevel displays this value, and IsAvailableByRequredLevel compares it with the
	/// player's level; it stays -1 until a subclass sets it.
	/// </summary>
	protected int requredLevel = -1;
	

	/// <summary>
	/// Stored by SetPriceWithReal so that UpdateCurrentNoAds can recheck the badge later without
	/// the product.
	/// </summary>
	bool purchaseCanDisableAD = false;
	
	public bool IsSelected
	{
		get
		{
			// The selection state is held only by the frame sprite's enabled flag.
			return selectedFrameSprite.enabled;
		}
		
		set
		{
			// The fade only runs on a real change, while the scale pop runs every time the cell is
			// selected.
			bool isUnchanged = selectedFrameSprite.enabled == value;
			selectedFrameSprite.enabled = value;
			
			if(selectedFrameSprite.enabled)
			{
				// A 0.1 s scale pop sampled at its start, which plays each time the cell is
				// selected.
				TweenScale tweenScale = UITweener.Begin<TweenScale>(selectedFrameSprite.gameObject, 0.1f);
					tweenScale.Sample(0, false);
                backgroundSprite.spriteName = ShopUIManager.SelectedCellBgSpriteName;
            }
            else
            {
                backgroundSprite.spriteName = IsPremium ? ShopUIManager.PremiumCellBgSpriteName : ShopUIManager.DefaultCellBgSpriteName;
            }
			
			if(isUnchanged == false)
			{
				TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(selectedFrameSprite.gameObject, 0.14f);
				// The fade goes from 0 to 1 on select and from 1 to 0 on deselect, over 0.14 s.
				tweenAlpha.from = value ? 0 : 1;
				tweenAlpha.to = value ? 1 : 0;
				tweenAlpha.Sample(0f, false);
			}
		}
	}
	
	bool isUsed = false;
	public bool IsUsed
	{
		get
		{
			return isUsed;
		}
		
		set
		{
			isUsed = value;
			
			// The icon is activated even when clearing, so the fade-out can play. The finish
			// callback hides it only if isUsed is still false when the tween ends. The fade takes
			// 0.1 s in and 0.15 s out.
			NGUITools.SetActive(usedIconSprite.gameObject, true);
			TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(usedIconSprite.gameObject, isUsed ? 0.1f : 0.15f);
				tweenAlpha.from = isUsed ? 0 : 1;
				tweenAlpha.to = isUsed ? 1 : 0;
				tweenAlpha.Sample(0f, false);
				tweenAlpha.SetOnFinished(new EventDelegate(() => { if(isUsed == false) {NGUITools.SetActive(usedIconSprite.gameObject, false);} } ));
		}
	}

	bool isPremium = false;
	protected bool IsPremium
	{
		get
		{
			return isPremium;
		}
		// The setter also toggles the premium group; ShowPremium also switches the background
		// sprite.
		set
		{

			isPremium = value;
			if (isPremium) 
			{
				ShowPremium();
			} 
			else 
			{
				HidePremium();
			}
		}
	}

	private bool IsAvailableByRequredLevel
	{
		get
		{
			// A player at level 5 with requredLevel 5 counts as available.
			return UserData.Instance.Level >= requredLevel;
		}
	}
	
	public void Setup()
	{
		HideUnstableElements();
        backgroundSprite.spriteName = ShopUIManager.DefaultCellBgSpriteName;
        noAdsTitleUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Common_NoAds_Title));
		
		IsSelected = false;
		// The fields are written directly so the IsUsed and IsPremium setters, with their tweens
		// and group toggles, do not run; HideUnstableElements has already hidden those parts.
		isUsed = false;
		isPremium = false;
		
		purchaseCanDisableAD = false;
		
		productIconSprite.spriteName = null;
	}
	
	protected void HideUnstableElements()
	{
		selectedFrameSprite.enabled = false;
		NGUITools.SetActive(usedIconSprite.gameObject, false);
		HideNotAvailable();
		HidePrice();
		HideNoAds();
		HidePremium();
		HideCount();
		HideRequiredLevel();
	}
	
	public void SetPriceWithReal(InAppPurchaseProduct inAppPurchaseProduct)
	{
		if(priceGroup)
		{
			// Kept so the badge can be re-evaluated later by UpdateCurrentNoAds.
			purchaseCanDisableAD = inAppPurchaseProduct.PurchaseCanDisableAD;
			
			NGUITools.SetActive(priceGroup, true);
			priceWidget.InitializeWidgetWithTitleSafely(inAppPurchaseProduct.storePriceLabel);
			
			UpdateNoAds(inAppPurchaseProduct);
		}
	}
	
	protected void SetPriceWithGameCurrency(EMoneyType moneyType, int price)
	{
		if(priceGroup)
		{
			NGUITools.SetActive(priceGroup, true);
			priceWidget.InitializeWidgetWithIngameCurrencyPriceSafely(price, ResourcesStrings.GetMoneyIconSpriteName(moneyType));		
		}
	}
	
	public void HidePrice()
	{
		if(priceGroup)
		{
			NGUITools.SetActive(priceGroup, false);
		}
	}
	
	protected void UpdateNoAds(InAppPurchaseProduct inAppPurchaseProduct)
	{
		if(noAdsGroup)
		{
			// The badge shows only while interstitials or banners can still appear and the product
			// can remove ads; a null product hides it.
			if((GameObjectSingletone<AdsData>.Instance.CanShowInterstitial || GameObjectSingletone<AdsData>.Instance.CanShowBanner) && inAppPurchaseProduct != null && inAppPurchaseProduct.PurchaseCanDisableAD)
			{
				NGUITools.SetActive(noAdsGroup, true);
			}
			else
			{
				NGUITools.SetActive(noAdsGroup, false);
			}
		}
	}
	
	public void UpdateCurrentNoAds()
	{
		if(noAdsGroup)
		{
			// This is the same rule as UpdateNoAds, but it uses the flag stored by the last
			// SetPriceWithReal.
			if((GameObjectSingletone<AdsData>.Instance.CanShowInterstitial || GameObjectSingletone<AdsData>.Instance.CanShowBanner) && purchaseCanDisableAD == true)
			{
				NGUITools.SetActive(noAdsGroup, true);
			}
			else
			{
				NGUITools.SetActive(noAdsGroup, false);
			}
		}
	}
	
	protected void HideNoAds()
	{
		if(noAdsGroup)
		{
			NGUITools.SetActive(noAdsGroup, false);
		}
	}
	
	public void ShowRequiredLevel()
	{
		if(requiredLevelGroup)
		{
			NGUITools.SetActive(requiredLevelGroup, true);
			requiredLvlTitleUILabel.InitializeLabelWithTextSafely(string.Format(GameStrings.GetLocalizedString(GameStrings.Shop_RequiredLevel), requredLevel));
		}
	}
	
	protected void HideRequiredLevel()
	{
		if(requiredLevelGroup)
		{
			NGUITools.SetActive(requiredLevelGroup, false);
		}
	}
	
	public void ShowCount(int count, int maxCount)
	{
		if(countGroup)
		{
			NGUITools.SetActive(countGroup, true);
			
			NGUITools.SetActive(countUILabel.gameObject, true);
            // The count is shown as owned/max, for example "2/5".
            countUILabel.InitializeLabelWithTextSafely(string.Format("{0}/{1}", count, maxCount));

        }
	}
	
	protected void HideCount()
	{
		if(countGroup)
		{
			NGUITools.SetActive(countGroup, false);
		}
	}

	protected void ShowPremium()
	{
		// This method is called from the IsPremium setter only after isPremium became true, so
		// this picks the premium background.
		backgroundSprite.spriteName = isPremium ? ShopUIManager.PremiumCellBgSpriteName : ShopUIManager.DefaultCellBgSpriteName;

		if(premiumGroup)
		{
			NGUITools.SetActive(premiumGroup, true);
		}
	}
	
	protected void HidePremium()
	{
		if(premiumGroup)
		{
			NGUITools.SetActive(premiumGroup, false);
		}
	}

	protected void ShowNotAvailable()
	{
		if(notAvailableGroup)
		{
			NGUITools.SetActive(notAvailableGroup, true);
			notAvailableUILabel.InitializeLabelWithTextSafely(GameStrings.GetLocalizedString(GameStrings.Shop_NotAvailable));
		}
	}
	
	protected void HideNotAvailable()
	{
		if(notAvailableGroup)
		{
			NGUITools.SetActive(notAvailableGroup, false);
		}
	}

	public void OnCellClick()
	{
		if( onCellClickDelegates != null )
		{
			onCellClickDelegates(this);
		}
	}
}
