/// <summary>
/// The phase of a pack offer: waiting to be shown, shown, or waiting to be shown again.
/// </summary>
public enum EOfferState
{
	None = 0,
	Waiting = 1,
	Showing = 2,
	WaitingRepeat = 3,
}
