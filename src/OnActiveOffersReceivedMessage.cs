/// <summary>
/// Sent when the active pack offers and their timers have been taken from the server.
/// </summary>
public struct OnActiveOffersReceivedMessage
{
}
