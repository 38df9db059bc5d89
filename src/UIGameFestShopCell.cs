/*
 * Shop cell that shows a product's name, price and currency icon, and enables its buy buttons only
 * when the user can afford the product.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameFestShopCell : UIBaseShopCell {
	[SerializeField]  
	protected Image eventBadgeIconImage = null;

	//-------------------------------------------------------------------------------------------------------
	protected override void Setup() {
		this.titleTextLabel.InitializeLabelWithTextSafely(this.CurrentShopItem.name);
		this.costTextLabel.text = this.CurrentShopItem.Price.ToString();
		this.eventBadgeIconImage.sprite = SpritesData.Instance.GetMoneyIconSprite(this.CurrentShopItem.MoneyType);
		
		this.SetupButtons();
	}
	
	
	/// <summary>
	/// Public, so callers can re-run the affordability check on its own without resetting the
	/// labels.
	/// </summary>
	public void SetupButtons() {
		bool hasEnoughMoneyForProduct = UserData.Instance.HasEnoughMoneyFor(this.CurrentShopItem);
		
		for (int i = 0, buttonsLength = this.buttons.Length; i < buttonsLength; i++) {
			this.buttons[i].interactable = hasEnoughMoneyForProduct;
		}
	}
}
