/*
 * Payload for a money popup: the amount and its currency.
 */
using UnityEngine;

public class EarnMoneyGamePopupMessageData : BaseGamePopupMessageData 
{
    public int moneyAmount;
    public EMoneyType moneyType;
}
