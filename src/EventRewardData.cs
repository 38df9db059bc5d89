using System;

/// <summary>
/// A reward that an event (an ad, a festival) gives.
/// </summary>
[Serializable]
public class EventRewardData : EntityItem
{
}
