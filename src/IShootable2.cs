/// <summary>
/// What throws or shoots an ability's object (a player).
/// </summary>
public interface IShootable2
{
}
