/// <summary>
/// The common kind a perk belongs to; the server names it by number.
/// </summary>
public enum EPerkCommonType
{
}
