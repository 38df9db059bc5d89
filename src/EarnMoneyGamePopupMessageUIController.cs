/*
 * Shows an earned-money popup with the amount as text, an effect color chosen by currency and the
 * currency icon, then lets the base Show restart the tweens.
 */
using UnityEngine;

public class EarnMoneyGamePopupMessageUIController : BaseGamePopupMessageUIController 
{
	[SerializeField]
	protected UILabel amountLabel;

	[SerializeField]
	protected Color softTextEffectColor;

	[SerializeField]
	protected Color hardTextEffectColor;

	[SerializeField]
	protected UISprite currencySprite;

	public override void Show(BaseGamePopupMessageData messageData, EventDelegate onFinished = null)
	{
		var castedMessageData = messageData as EarnMoneyGamePopupMessageData;

		if(castedMessageData != null)
		{
			amountLabel.text = castedMessageData.moneyAmount.ToString();

			// Black stays as the effect color for any currency other than Hard or Soft.
			Color effectColor = Color.black;
			switch(castedMessageData.moneyType)
			{
			case EMoneyType.Hard: effectColor = hardTextEffectColor;
				break;
			case EMoneyType.Soft: effectColor = softTextEffectColor;
				break;
			}
			amountLabel.effectColor = effectColor;

			currencySprite.spriteName = ResourcesStrings.GetMoneyIconSpriteName(castedMessageData.moneyType);

			base.Show(castedMessageData, onFinished);
		}
	}

	[ContextMenu("Test Show")]
	public void ShowTest()
	{
		EarnMoneyGamePopupMessageData messageData = new EarnMoneyGamePopupMessageData();
		// Int Random.Range excludes the upper bound, so the amount is 1 to 10.
		messageData.moneyAmount = Random.Range(1, 11);
		// Test runs pick Hard or Soft about evenly.
		messageData.moneyType = Random.Range(0f, 1f) > 0.5f ? EMoneyType.Hard : EMoneyType.Soft;

		Show(messageData);
	}
}
