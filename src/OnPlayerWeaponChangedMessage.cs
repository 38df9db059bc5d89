/// <summary>
/// The local player's weapon changed.
/// </summary>
public struct OnPlayerWeaponChangedMessage
{
}
