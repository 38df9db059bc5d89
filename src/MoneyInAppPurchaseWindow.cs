/*
 * Serializable bundle of the panel, scroll view and grid for the money purchase window.
 */
using UnityEngine;

[System.Serializable]
public class MoneyInAppPurchaseWindow 
{
    public UIPanel moneyPanel;
    public UIScrollView moneyScroll;
    public UIGridExt moneyGrid;
}
