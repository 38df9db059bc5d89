/*
 * An end-of-round alert that offers a reward multiplier. Current money and experience are shown
 * next to the same values multiplied by increaseCoeff. A row is hidden when its profit is zero or
 * negative.
 */
using System;
using Extensions;
using UnityEngine;

public class UGUIAlertRoundResultIncrease : UGUIAlertBase
{
	[Header("Current profit")]
	[SerializeField]
	protected UnityEngine.UI.Text currentProfitTitleText;
	[SerializeField]
	protected UnityUICounter currentMoneyProfitUICounter;
	[SerializeField]
	protected UnityUICounter currentExpProfitUICounter;
	[Header("Potencial profit")]
	[SerializeField]
	protected UnityEngine.UI.Text potencialProfitTitleText;
	[SerializeField]
	protected UnityUICounter potencialMoneyProfitUICounter;
	[SerializeField]
	protected UnityUICounter potencialExpProfitUICounter;

	public void SetupResultIncreaseAlert(Camera targetCamera, int moneyProfit, int expProfit, int increaseCoeff, Action confirmAction, Action discardAction)
	{
		// The base call clears the callbacks and hides confirmButtonImage because no sprite is
		// passed. Both are restored after it.
		base.SetupAlert(targetCamera, null, GameStrings.EndGame_IncreaseRewardsAlert_Title, null, GameStrings.EndGame_IncreaseRewardsAlert_BtnTitle, true);
		// Appended after the base call has set the localized button title, so a coefficient of 3
		// adds " 3" to its end.
		this.confirmButtonLabel.text += " " + increaseCoeff.ToString();
		this.ConfirmAction = confirmAction;
		this.DiscardAction = discardAction;
		// Re-shows the image hidden by the base setup. The text-only layout change made there is
		// not undone.
		this.confirmButtonImage.gameObject.SetActive(true);
		this.currentProfitTitleText.InitializeLabelWithTextSafely(GameStrings.EndGame_IncreaseRewardsAlert_CurrentProfit_Title);
		bool hasMoneyProfit = moneyProfit > 0;
		this.currentMoneyProfitUICounter.gameObject.SetActive(hasMoneyProfit);
		if (hasMoneyProfit)
		{
			this.currentMoneyProfitUICounter.SetCount(0, 0f, 0f, null);
			this.currentMoneyProfitUICounter.SetCount(moneyProfit, 0.75f, 0f, null);
		}
		bool hasExpProfit = expProfit > 0;
		this.currentExpProfitUICounter.gameObject.SetActive(hasExpProfit);
		if (hasExpProfit)
		{
			this.currentExpProfitUICounter.SetCount(0, 0f, 0f, null);
			this.currentExpProfitUICounter.SetCount(expProfit, 0.75f, 0f, null);
		}
		this.potencialProfitTitleText.InitializeLabelWithTextSafely(GameStrings.EndGame_IncreaseRewardsAlert_PotencialProfit_Title);
		this.potencialMoneyProfitUICounter.gameObject.SetActive(hasMoneyProfit);
		if (hasMoneyProfit)
		{
			this.potencialMoneyProfitUICounter.SetCount(0, 0f, 0f, null);
			// The potential profit is the current one times increaseCoeff. With 40 money and 3,
			// 120 is shown.
			this.potencialMoneyProfitUICounter.SetCount(moneyProfit * increaseCoeff, 0.75f, 0f, null);
		}
		this.potencialExpProfitUICounter.gameObject.SetActive(hasExpProfit);
		if (hasExpProfit)
		{
			this.potencialExpProfitUICounter.SetCount(0, 0f, 0f, null);
			// With 25 experience and a coefficient of 2, 50 is shown.
			this.potencialExpProfitUICounter.SetCount(expProfit * increaseCoeff, 0.75f, 0f, null);
		}
	}
}
