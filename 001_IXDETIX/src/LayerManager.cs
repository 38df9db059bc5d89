/// <summary>
/// The scene layers the game puts objects on (the engine's user layers start at 8).
/// </summary>
public static class LayerManager
{
	public const int LAYER_2DUI_INDEX = 8;
	public const int LAYER_UIALERTVIEW_INDEX = 9;
	public const int LAYER_OBSTACLE_INDEX = 10;
	public const int LAYER_MELEE_WEAPON_INDEX = 11;
	public const int LAYER_SPECTATOR_INDEX = 12;
	public const int LAYER_HUMAN_IGNORE_DISGUES_INDEX = 13;
}
