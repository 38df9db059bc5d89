/*
 * Abstract base for product cells built from UISprite, UILabel and UITweener widgets. It holds
 * serialized references for subclasses, a click delegate raised with the sender, and a glare loop
 * that replays a tween. Setup is an empty virtual for subclasses to fill, and UpdateNoAdsUI by
 * default hides the no-ads group.
 */
using System.Collections;
using UnityEngine;

public abstract class UIBaseProductCell : CachedMonoBehaviour
{
	public delegate void OnProductCellClickDelegate(UIBaseProductCell sender);

	[HideInInspector]
	public int shopItemId = -1;

	[SerializeField] protected UISprite bgUISprite;
	[SerializeField] protected UILabel productTitleLabel;
	[SerializeField] protected UILabel productPriceLabel;
	[SerializeField] protected UISprite productPriceIcon;
	[SerializeField] protected UILabel productProfitLabel;
	[SerializeField] protected UISprite productProfitIcon;
	[SerializeField] protected UISprite productIconUISprite;
	[SerializeField] protected Transform noAdsGroupTransform;
	[SerializeField] protected UILabel noAdsUILabel;
	[SerializeField] protected Vector2 defaultIconSize;
	[SerializeField] protected UITweener glareUITweener;

	public OnProductCellClickDelegate onCellClick;

	private Coroutine startGlareEffectCoroutine;

	public void StartGlareEffect()
	{
		if (glareUITweener)
		{
			StopGlareEffect();

			// A repeated call replaces the running loop rather than stacking a second one.
			startGlareEffectCoroutine = StartCoroutine(StartGlareEffectCoroutine());
		}
	}

	public void StopGlareEffect()
	{
		if (glareUITweener)
		{
			if (startGlareEffectCoroutine != null)
			{
				StopCoroutine(startGlareEffectCoroutine);
			}
			glareUITweener.gameObject.SetActive(false);
		}
	}

	private IEnumerator StartGlareEffectCoroutine()
	{
		// The glare object shows at once, but the tween first replays after 10 seconds and then
		// every 10 seconds from its start.
		glareUITweener.gameObject.SetActive(true);
		while (true)
		{
			yield return new WaitForSeconds(10f); // animation duration

			glareUITweener.ResetToBeginning();
			glareUITweener.PlayForward();
		}
	}

	public virtual void Setup(IProductItem product, string bgSpriteName = "")
	{}

	public virtual void OnCellClick()
	{
		if (onCellClick != null)
		{
			onCellClick(this);
		}
	}

	/// <summary>
	/// The base version hides the group whatever product is passed.
	/// </summary>
	protected virtual void UpdateNoAdsUI(ShopItem inAppPurchaseProduct)
	{
		if (noAdsGroupTransform)
		{
			noAdsGroupTransform.gameObject.SetActive(false);
		}
	}
}
