/// <summary>
/// Holds one constant string used as the key for a selected slot id.
/// </summary>
public static class GameModesUIPrefsKeys
{
    public const string SELECTED_SLOT_ID = "GameModes_selectedSlotId";
}
