/// <summary>
/// A smile that a player sends.
/// </summary>
public enum ESmileType
{
}
