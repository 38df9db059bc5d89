/// <summary>
/// The subscriptions the account can hold.
/// </summary>
public enum ESubscriptionType
{
	notAd = 0,
}
