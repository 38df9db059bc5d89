/// <summary>
/// A player's shooting has ended.
/// </summary>
public struct OnShootingFinished
{
}
