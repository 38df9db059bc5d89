/// <summary>
/// The round has started on the server.
/// </summary>
public struct OnRoundStartedMessage
{
}
