using System;

/// <summary>
/// An ad type's state on the server: whether it may be offered now, how many of its rewards were
/// claimed out of the most allowed, and the rewards it gives.
/// </summary>
[Serializable]
public class AdsState
{
	public int id;
	public bool state;
	public int requests;
	public int maxRequests;
	public EventRewardData[] rewards;
}
