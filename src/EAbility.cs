/// <summary>
/// An ability by its id in the abilities catalogue.
/// </summary>
public enum EAbility
{
}
