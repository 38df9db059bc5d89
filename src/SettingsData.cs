/// <summary>
/// The player's settings as saved on the device; haptic feedback is on until turned off.
/// </summary>
public class SettingsData : GameObjectSingletone<SettingsData>
{
	public bool HapticFeedbackState
	{
		get { return PlayerPrefsManager.GetInt(SettingsDataPrefsKeys.HapticFeedback, 1, false) == 1; }
	}
}
