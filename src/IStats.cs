/// <summary>
/// A player whose health, armor or stun the player messages report; their listeners take it as it
/// is, so it has no members yet.
/// </summary>
public interface IStats
{
}
