using System;
using UnityEngine;

public abstract class AdsShowControllerBase
{
    public int listIndex;

	protected EAdType type;

	public abstract bool CanShowAd();
	public abstract void IncrementViews();
	public abstract void ResetViews();
	
	protected AdsShowControllerBase(AdsShowSettings settings, int index)
	{
		type = settings.Type;
		listIndex = index;
	}

	public EAdType Type
	{
		get { return type; }
	}

	/// <summary>
	/// Type number followed by list index, so controllers of the same type keep separate counters.
	/// </summary>
	protected string uniqPrefsKey
	{
		get { return ( (int)type ).ToString() + listIndex; }
	}
}

public class AdsShowControllerPerDay : AdsShowControllerBase
{
	public const string ShowTimesPrefsKey = "sht";
	public const string LastDayShowedPrefsKey = "lssh";

	private DateTime lastDayShowed;
	private int showedTimes;
    private int timesPerDay = -1;

	public AdsShowControllerPerDay(AdsShowSettings settings, int index) 
		: base(settings,index)
	{
		timesPerDay = settings.timesPerDay;
		showedTimes = PlayerPrefsManager.GetInt(ShowTimesPrefsKey + uniqPrefsKey, 0, false);

		long showedDateLongValue = 0;
		// A missing or unparsable value leaves 0, a date that is never today, so the first check
		// allows a show.
		long.TryParse(PlayerPrefsManager.GetString(LastDayShowedPrefsKey + uniqPrefsKey, string.Empty, false), out showedDateLongValue);
        lastDayShowed = DateTime.FromBinary(showedDateLongValue);
	}
	
	public override bool CanShowAd()
	{
		// A new day allows a show whatever the stored count; the count is cleared only in
		// IncrementViews.
		return lastDayShowed.Date != DateTime.Today.Date || showedTimes < timesPerDay;
	}

	public override void IncrementViews()
	{
		if (lastDayShowed.Date != DateTime.Today.Date) 
		{
			showedTimes = 0;
		}
		
		lastDayShowed = DateTime.Today;

		showedTimes++;

        PlayerPrefsManager.SetString(LastDayShowedPrefsKey + uniqPrefsKey, lastDayShowed.Date.ToBinary().ToString(), false, true);
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, showedTimes, false, true);
	}

	public override void ResetViews()
	{
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, 0, false, true);
	}
}

public class AdsShowControllerWithFrequencyLast : AdsShowControllerBase
{
	public const string ShowTimesPrefsKey = "sht";

	private int frequency = -1;

	public AdsShowControllerWithFrequencyLast(AdsShowSettings settings,int index)
		: base(settings,index) 
	{
		frequency = settings.frequency;
	}

	/// <summary>
	/// Every call counts as one chance and advances the stored counter, so call it once per chance.
	/// With frequency 3 the results are false, false, true, then repeat; frequency 1 or less is
	/// always true.
	/// </summary>
	public override bool CanShowAd()
	{
		int current = PlayerPrefsManager.GetInt(ShowTimesPrefsKey + uniqPrefsKey, 1, true);
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, current >= frequency ? 1 : (current + 1), true, true); 
		return current >= frequency;
	}

	public override void IncrementViews() {}

	public override void ResetViews()
	{
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, 1, true, true);
	}
}

public class AdsShowControllerWithFrequencyFirst : AdsShowControllerBase
{
	public const string ShowTimesPrefsKey = "sht";
	
	private int frequency = -1;
	
	public AdsShowControllerWithFrequencyFirst(AdsShowSettings settings,int index)
		: base(settings,index) 
	{
		frequency = settings.frequency;
	}
	
	/// <summary>
	/// Same counter as the Last variant, but true on the first chance of each cycle: frequency 3
	/// gives true, false, false, true.
	/// </summary>
	public override bool CanShowAd()
	{
		int current = PlayerPrefsManager.GetInt(ShowTimesPrefsKey + uniqPrefsKey, 1, true);
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, current >= frequency ? 1 : (current + 1), true, true);
		return current == 1;
	}
	
	public override void IncrementViews() {}
	
	public override void ResetViews()
	{
		PlayerPrefsManager.SetInt(ShowTimesPrefsKey + uniqPrefsKey, 1, true, true);
	}
}
