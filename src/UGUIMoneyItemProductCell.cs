/*
 * Displays one shop product in a uGUI cell and reports clicks. Setup casts the product to ShopItem
 * and fills in the price, the currency icon, the first reward's icon and count, and the product
 * icon, then restarts a repeating glare animation. Clicks on either button raise onCellClick with
 * this cell. The listeners are added on enable and removed on disable. SetupAdsCell clears the
 * item and hides both price labels.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UGUIMoneyItemProductCell : MonoBehaviour
{
	public delegate void OnProductCellClickDelegate(UGUIMoneyItemProductCell sender);

	protected int shopItemId;
	protected ShopItem shopItem;

	public int ShopItemId
	{
		get { return shopItemId; }
	}

	public OnProductCellClickDelegate onCellClick;

	[SerializeField] protected Button mainButton;
	[SerializeField] protected Button downButton;
	[SerializeField] protected Image backgroundImage;
	[SerializeField] protected Text dollarsCostLabel;
	[SerializeField] protected Text productPriceLabel;
	[SerializeField] protected Image productPriceIcon;
	[SerializeField] protected Image productProfitImage;
	[SerializeField] protected Text productProfitLabel;
	[SerializeField] protected Image productIconUISprite;
	[SerializeField] protected Animator glareAnimator;

	private Coroutine startGlareEffectCoroutine;

	void OnEnable()
	{
		mainButton.onClick.AddListener(OnCellClicked);
		downButton.onClick.AddListener(OnCellClicked);
	}

	void OnDisable()
	{
		mainButton.onClick.RemoveListener(OnCellClicked);
		downButton.onClick.RemoveListener(OnCellClicked);
	}

	public virtual void Setup(IProductItem product, string bgSpriteName)
	{
		// The cast needs the product to be a ShopItem. ShopItemId is refreshed from it.
		shopItem = (ShopItem)product;
		shopItemId = shopItem.Id;

		// A null or empty name keeps the current background sprite.
		if (!string.IsNullOrEmpty(bgSpriteName))
		{
			backgroundImage.sprite = SpritesData.Instance.GetShopSprite(bgSpriteName);
		}

		bool isUsingDollars = shopItem.MoneyType == EMoneyType.Money;

		// Money-type items show their price in the dollars label and all other types use the price
		// label. Only the chosen label gets new text, and the other one is hidden.
		if (isUsingDollars)
		{
			dollarsCostLabel.InitializeLabelWithTextSafely(shopItem.Price.ToString());
		}
		else
		{
			productPriceLabel.InitializeLabelWithTextSafely(shopItem.Price.ToString());
		}

		dollarsCostLabel.gameObject.SetActive(isUsingDollars);
		productPriceLabel.gameObject.SetActive(!isUsingDollars);

		string imageName = ResourcesStrings.GetMoneyIconSpriteName(shopItem.MoneyType);
		productPriceIcon.sprite = SpritesData.Instance.GetSpriteByName(imageName);

		// Only the first reward is shown. With no rewards, the profit image and label keep their
		// previous contents.
		IEntityItem reward = shopItem.rewards.FirstOrDefault();
		if (reward != null)
		{
			// The reward's subtype is read as a money type to pick its icon.
			imageName = ResourcesStrings.GetMoneyIconSpriteName((EMoneyType)reward.GetEntitySubtype());
			productProfitImage.sprite = SpritesData.Instance.GetSpriteByName(imageName);
			productProfitLabel.InitializeLabelWithTextSafely(reward.GetEntityCount().ToString());
		}

		// Item id 5 takes the sprite name of id 4, and every other id uses its own. The icon stays
		// unchanged when the image is missing or the name is empty.
		imageName = ResourcesStrings.GetShopItemSpriteName(shopItemId == 5 ? 4 : shopItemId);
		if (productIconUISprite && !string.IsNullOrEmpty(imageName))
		{
			productIconUISprite.sprite = SpritesData.Instance.GetSpriteByName(imageName);
		}

		StartGlareEffect();
	}

	/// <summary>
	/// shopItemId is left as is, so ShopItemId still returns the id from the last Setup.
	/// </summary>
	public void SetupAdsCell()
	{
		shopItem = null;

		dollarsCostLabel.gameObject.SetActive(false);
		productPriceLabel.gameObject.SetActive(false);
	}

	protected void OnCellClicked()
	{
		if (onCellClick != null)
		{
			onCellClick(this);
		}
	}

	public void StartGlareEffect()
	{
		if (glareAnimator)
		{
			// Stopping first means a repeated call replaces the running loop instead of adding a
			// second one.
			StopGlareEffect();

			startGlareEffectCoroutine = StartCoroutine(StartGlareEffectCoroutine());
		}
	}

	public void StopGlareEffect()
	{
		if (glareAnimator)
		{
			if (startGlareEffectCoroutine != null)
			{
				StopCoroutine(startGlareEffectCoroutine);
			}
			glareAnimator.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the glare object and fires the "show" trigger at once, then again every 10 seconds
	/// until stopped.
	/// </summary>
	private IEnumerator StartGlareEffectCoroutine()
	{
		glareAnimator.gameObject.SetActive(true);
		while (true)
		{
			glareAnimator.SetTriggerSafe("show");
			yield return new WaitForSeconds(10f);
		}
	}
}
