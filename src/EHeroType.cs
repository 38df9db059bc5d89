/// <summary>
/// Kinds of hero; the values are the server's hero ids (HeroesData), none is named.
/// </summary>
public enum EHeroType
{
}
