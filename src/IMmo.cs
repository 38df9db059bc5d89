/// <summary>
/// A world object that the game server keeps as an MMO item.
/// </summary>
public interface IMmo
{
}
