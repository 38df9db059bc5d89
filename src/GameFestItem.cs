/*
 * Server description of a timed game fest. After deserialization the countdown in seconds becomes
 * a local end time that drives both Active and CurrentCountDown, and the currency name is matched
 * to an EMoneyType.
 */
using System;
using UnityEngine;
using System.Linq;

[Serializable]
public class GameFestItem : ISerializationCallbackReceiver
{
    public int id;

    [SerializeField]
    protected string currency;

    public string name;
    public long startTime;
    public long finishTime;

    [SerializeField]
    protected int countdown;

    /// <summary>
    /// Local time when the countdown ends: the time the data was deserialized plus the countdown.
    /// </summary>
    DateTime requestCountdownTime;

    public EMoneyType FestCurrency { get; private set; }
    public int[] winReward;

    public int[] loseReward;

    public int fragReward;

    public bool useAdsMultiplier;

    [SerializeField]
    private bool active;

    public bool Active
    {
        get
        {
            // True only while the server flag is set and the local end time is still ahead; a
            // countdown of 90 makes it expire 90 seconds after deserialization.
            return active && DateTime.Now < requestCountdownTime;
        }
    }

    public TimeSpan CurrentCountDown
    {
        get
        {
            // Goes negative once the end time has passed.
            return requestCountdownTime - DateTime.Now;
        }
    }

    public void OnBeforeSerialize()
    {
        currency = FestCurrency.ToString();
    }

    public void OnAfterDeserialize()
    {
        requestCountdownTime = DateTime.Now.AddSeconds(countdown);
        // Finds the enum member whose name equals the currency string; with no match FestCurrency
        // keeps its previous value.
        foreach (EMoneyType value in Enum.GetValues(typeof(EMoneyType)))
        {
            if (value.ToString() == currency)
            {
                FestCurrency = value;
                break;
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[GameFestItem id={0} currency={1} name={2} startTime={3} finishTime={4} winReward=[{5}] loseReward=[{6}] fragReward={7} useAdsMultiplier={8} active={9}]",
            id, currency, name, startTime, finishTime, string.Join(", ", winReward.Select(wr => wr.ToString()).ToArray()), string.Join(", ", loseReward.Select(wr => wr.ToString()).ToArray()), fragReward, useAdsMultiplier, active);
    }
}
