/// <summary>
/// The local player came back to life.
/// </summary>
public struct OnPlayerReviveMessage
{
}
