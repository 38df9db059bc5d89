/*
 * Fills a special-offer popup from a ShopItem: its title and price, an optional lootbox name and
 * money bonus from its rewards, and a countdown and discount when the item has a live pack offer.
 * TimerCoroutine rereads the remaining time from PackOfferData every second. Once that time is
 * used up, it hides the alert and refreshes the shop screen if that screen is active.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UGUIAlertSpecialOffer : UGUIAlertBase
{
	[Header("Special offer settings")]
	[SerializeField]
	private Text timerLabel;
	[SerializeField]
	private Text lootboxName;
	[SerializeField]
	private Image lootboxImage;
	[SerializeField]
	private Text bonusLabel;
	[SerializeField]
	private Image bonusImage;
	[SerializeField]
	private GameObject plusObject;
	[SerializeField]
	protected Text discountText;

	public void SetupSpecialOfferData(Camera targetCamera, ShopItem shopItem, Action confirmCallback)
	{
		SetupAlert(targetCamera, null, GameStrings.GetShopItemTitleKey(shopItem.Id), null, shopItem.StoreData.storePriceLabel);

		// Set after the base SetupAlert call, so this callback is the one stored on the alert.
		ConfirmAction = confirmCallback;

		// Only the first LOOTBOX reward is used; without one, the lootbox name label is hidden.
		ShopRewardItem lootboxReward = shopItem.rewards.FirstOrDefault(r => r.EntityType == EEntityType.LOOTBOX);
		lootboxName.gameObject.SetActive(lootboxReward != null);
		if (lootboxReward != null)
		{
			lootboxName.InitializeLabelWithTextSafely(GameStrings.GetLootboxTitleKey(lootboxReward.GetEntitySubtype()));
		}
		confirmButtonLabel.InitializeLabelWithTextSafely(shopItem.StoreData.storePriceLabel, false);
		// The first MONEY reward drives the bonus. Its subtype, cast to EMoneyType, picks icon
		// variant 1, and the label, icon and plus sign are toggled together.
		ShopRewardItem softMoneyReward = shopItem.rewards.FirstOrDefault(r => r.EntityType == EEntityType.MONEY);
		bonusLabel.gameObject.SetActive(softMoneyReward != null);
		bonusImage.gameObject.SetActive(softMoneyReward != null);
		plusObject.SetActive(softMoneyReward != null);
		if (softMoneyReward != null)
		{
			string softMoneyRewardIconSpritePath = ResourcesStrings.GetMoneyIconSpriteName((EMoneyType)softMoneyReward.GetEntitySubtype(), 1);			
			bonusImage.sprite = SpritesData.Instance.GetSpriteByName(softMoneyRewardIconSpritePath);
			bonusLabel.InitializeLabelWithTextSafely(softMoneyReward.GetEntityCount().ToString(), false);
		}

		var packOffer = GameObjectSingletone<PackOfferData>.Instance.GetActivePackOfferItem(shopItem.name);
		var activeOffersIds = GameObjectSingletone<PackOfferData>.Instance.GetActiveOffersIds();
		// The timer appears only if a pack offer exists and its id is among the active ids. It is
		// written once here so it is not blank during the coroutine's first one-second wait.
		if (packOffer != null && activeOffersIds != null && activeOffersIds.Contains(packOffer.id))
		{
			timerLabel.gameObject.SetActive(true);
			timerLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat((float)GameObjectSingletone<PackOfferData>.Instance.GetOfferTimerTimeSpan(packOffer.id).TotalSeconds), false);
			StartCoroutine(TimerCoroutine(packOffer));

			var activeOffer = GameObjectSingletone<PackOfferData>.Instance.GetActiveOfferItem(packOffer.id);
			if (activeOffer != null)
			{
				// The discount is shown as the number plus a percent sign, e.g. 25 gives "25%";
				// when no active offer is found, the discount text keeps its previous value.
				discountText.InitializeLabelWithTextSafely(string.Format("{0}%", activeOffer.discount), false);
			}
		}
		else
		{
			timerLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The remaining time is reread from PackOfferData each tick rather than counted down locally.
	/// If it is already zero or less at the start, the alert hides at once.
	/// </summary>
	private IEnumerator TimerCoroutine(PackOfferItem packOfferItem)
	{
		float lastLeftSeconds = (float)(GameObjectSingletone<PackOfferData>.Instance.GetOfferTimerTimeSpan(packOfferItem.id).TotalSeconds);
		WaitForSeconds delay = new WaitForSeconds(1);
		while (lastLeftSeconds > 0)
		{
			yield return delay;
			lastLeftSeconds = (float)(GameObjectSingletone<PackOfferData>.Instance.GetOfferTimerTimeSpan(packOfferItem.id).TotalSeconds);
			timerLabel.InitializeLabelWithTextSafely(StringTools.FloatTimeTo24hClockFormat(lastLeftSeconds), false);
		}

		HideAlert();
		// Refreshes the shop UI only when the shop's GameObject is active.
		if (ShopUIManager.Instance.gameObject.activeSelf)
		{
			ShopUIManager.Instance.SetupUI();
		}
	}
}
