/// <summary>
/// The control schemes a player can choose; the number picks the scheme's icon.
/// </summary>
public enum EGameControllsType
{
}
