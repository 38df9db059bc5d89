/// <summary>
/// The class of an entity (a perk's class); the server names it by number.
/// </summary>
public enum EEntityClassType
{
}
