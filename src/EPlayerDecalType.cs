/// <summary>
/// The decal under a player: off, or the colour of the local player, a teammate or an opponent.
/// </summary>
public enum EPlayerDecalType
{
	aim_state_off = 0,
	decal_blue = 1,
	decal_green = 2,
	decal_red = 3,
}
