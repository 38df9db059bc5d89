using System;

/// <summary>
/// How often an ad of a type may be shown, as an ads show controller reads it: at most timesPerDay
/// a day, or once every frequency chances.
/// </summary>
[Serializable]
public class AdsShowSettings
{
	public EAdType Type;
	public int timesPerDay;
	public int frequency;
}
