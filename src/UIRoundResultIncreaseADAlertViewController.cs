/*
 * Fills the end-of-round offer to multiply the reward. ShowAlert prepares the factory and hands it
 * the three figures for this prefab. Show then sets both titles and counts each figure up on its
 * own counter, with the potential figures at the profit times the coefficient. It also labels the
 * confirmation button with the coefficient.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// End-of-round offer to multiply the reward by watching an ad: the profit and what it could be
/// count up, each hidden when zero. Button 0 watches the ad, 1 goes on without it.
/// </summary>
public class UIRoundResultIncreaseADAlertViewController : UIAlertViewControllerBase
{
	private const float CountTime = 0.75f;

	[SerializeField] protected UILabel currentProfitTitleLabel;
	[SerializeField] protected UICounter currentMoneyUICounter;
	[SerializeField] protected UICounter currentExpUICounter;
	[SerializeField] protected UILabel potencialProfitTitleLabel;
	[SerializeField] protected UICounter potencialMoneyUICounter;
	[SerializeField] protected UICounter potencialExpUICounter;

	public void Show(int moneyProfit, int expProfit, int increaseCoeff)
	{
		currentProfitTitleLabel.InitializeLabelWithTextSafely(GameStrings.EndGame_IncreaseRewardsAlert_CurrentProfit_Title);
		potencialProfitTitleLabel.InitializeLabelWithTextSafely(GameStrings.EndGame_IncreaseRewardsAlert_PotencialProfit_Title);
		ShowProfit(currentMoneyUICounter, moneyProfit);
		ShowProfit(currentExpUICounter, expProfit);
		// For example, 150 money with a coefficient of 3 shows 450; a zero or negative result
		// hides that counter.
		ShowProfit(potencialMoneyUICounter, moneyProfit * increaseCoeff);
		ShowProfit(potencialExpUICounter, expProfit * increaseCoeff);

		// The key is localized here because " x" and the coefficient are appended to the text,
		// e.g. " x2".
		string confirmationTitle = GameStrings.GetLocalizedString(GameStrings.EndGame_IncreaseRewardsAlert_BtnTitle) + " x" + increaseCoeff;
		KeyValuePair<string, string>[] otherBtnTitleIconPairs = { new KeyValuePair<string, string>(GameStrings.Common_Continue, string.Empty) };
		Show(GameStrings.EndGame_IncreaseRewardsAlert_Title, new KeyValuePair<string, string>(confirmationTitle, string.Empty), otherBtnTitleIconPairs);
	}

	private static void ShowProfit(UICounter counter, int profit)
	{
		// A zero or negative profit hides the counter and skips the count entirely.
		NGUITools.SetActive(counter.gameObject, profit > 0);
		if (profit > 0)
		{
			// Set to 0 first, then counted up to the profit over CountTime.
			counter.SetCount(0);
			counter.SetCount(profit, CountTime);
		}
	}

	public static void ShowAlert(int moneyProfit, int expProfit, int increaseCoeff, GameObject alertEventsTarget, string alertCallbackMethod)
	{
		UIAlertViewFactory.Instance.PrepareToShow();
		object[] parameters = new object[] { moneyProfit, expProfit, increaseCoeff };
		UIAlertViewFactory.Instance.ShowAlertGeneric<UIRoundResultIncreaseADAlertViewController>(parameters, alertEventsTarget, alertCallbackMethod, null, "Prefabs/UI/AlertViews/UIRoundResultIncreaseADAlertView");
	}
}
