/// <summary>
/// The scene layers the game puts objects on (the engine's user layers: 8 Touchable, 9 Human, 10
/// HumanIgnoreDisguise, 11 MeleeWeapon, 12 Obstacle, 13 Spectator, 14 2DUI, 15 UIAlertView).
/// </summary>
public static class LayerManager
{
	public const int LAYER_HUMAN_IGNORE_DISGUES_INDEX = 10;
	public const int LAYER_MELEE_WEAPON_INDEX = 11;
	public const int LAYER_OBSTACLE_INDEX = 12;
	public const int LAYER_SPECTATOR_INDEX = 13;
	public const int LAYER_2DUI_INDEX = 14;
	public const int LAYER_UIALERTVIEW_INDEX = 15;
}
