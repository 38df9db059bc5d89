/*
 * Shop cell for one weapon. Setup stores the WeaponItem, copies its required level and premium
 * flag, sets the icon sprite and scales it to the background, then calls UpdateLockedState to
 * choose what the cell shows. For a weapon that is not unlocked, an available one shows its shop
 * price, or a not-available mark when no shop item rewards it. An unavailable one shows its level
 * requirement while the user's level is below it, and the not-available mark otherwise.
 */
using UnityEngine;
using SyvaNix.Common;
using Extensions;

public class UIWeaponProductCell : UIShopProductCell
{
	public UISprite notificationSprite;

	private WeaponItem weaponItem;

	// The cell's 3D preview and info overlay, set by the shop that clones them beside the cell.
	[System.NonSerialized]
	public UIWeaponProduct3DIcon icon3d;

	[System.NonSerialized]
	public UIWeaponProductCellInfoUI infoUI;

	private bool isUnlocked;

	public WeaponItem WeaponInfo
	{
		get { return weaponItem; }
	}

	// An unlocked (held) weapon shows no price, lock or not-available mark.
	public bool IsUnlocked
	{
		get { return isUnlocked; }
		set
		{
			isUnlocked = value;
			if (isUnlocked)
			{
				HidePrice();
				HideRequiredLevel();
				HideNotAvailable();
			}
		}
	}

    /// <summary>
    /// Returns the same field as WeaponInfo.
    /// </summary>
    public WeaponItem WeaponItem
    {
        get
        {
            return weaponItem;
        }
    }

    public void Setup(WeaponItem weaponItem)
	{
		Setup();
		
		EWeaponType weaponType = weaponItem.WeaponType;
		this.weaponItem = weaponItem;
        requredLevel = weaponItem.RequiredLevel;
        IsPremium = weaponItem.IsPremium;

        productIconSprite.spriteName = ResourcesStrings.GetRenderedWeaponSpriteName(weaponType);
		// The sprite name is set first, so the scaling applies to the new weapon sprite.
		productIconSprite.ScaleToFit(backgroundSprite.localSize);

		UpdateLockedState();
	}

	public void Setup(WeaponItem weaponItem, Color backgroundColor)
	{
		Setup(weaponItem);
		// Applied after the full Setup, so this color overrides whatever Setup left on the
		// background.
		backgroundSprite.color = backgroundColor;
	}

	public void SetPremium()
	{
		IsPremium = true;
	}

	public void SetPriceWithGameCurrency(EMoneyType moneyType, float price)
	{
		// The cast truncates toward zero, so a price of 99.9 becomes 99.
		base.SetPriceWithGameCurrency(moneyType, (int)price);
	}

	public void UpdateCurrentNoAdsUI()
	{
		UpdateCurrentNoAds();
	}

    public void UpdateLockedState()
    {
        EWeaponType weaponType = weaponItem.WeaponType;

        // An unlocked weapon changes nothing here; price and marks are hidden only through the
        // IsUnlocked setter.
        if (!WeaponData.Instance.IsWeaponUnlocked(weaponType))
        {
            if(WeaponData.Instance.IsWeaponAvailable(weaponType))
            {
                // Finds the first shop item whose reward entity type, cast to EWeaponType, matches
                // this weapon; the result is null when none does.
                ShopItem shopItem = WeaponShopData.Instance.ShopItems.Find(delegate (ShopItem item)
                {
                    return (EWeaponType)item.Reward.rewardEntityType == weaponType;
                });

                if (shopItem != null)
                {
                    // The int argument still binds to this class's float overload, because C#
                    // prefers applicable methods declared in the more derived class, and that
                    // overload truncates again before calling the base.
                    SetPriceWithGameCurrency(shopItem.MoneyType, (int)shopItem.Price);
                }
                else
                {
                    ShowNotAvailable();
                }
            }
            else
            {
                int requiredWeaponLevel = WeaponData.Instance.GetRequiredLevel(weaponType);

                // A required level of 10 at user level 8 shows the requirement; at level 10 or
                // above the weapon is still unavailable, so the not-available mark shows.
                if (requiredWeaponLevel > UserData.Instance.Level)
                {
                    ShowRequiredLevel();
                }
                else
                {
                    ShowNotAvailable();
                }
            }
        }
    }
}
