/*
 * Vibrates the handheld device on request, skipping it when the player's haptic setting in
 * SettingsData is off; the light, medium and heavy shakes each make the same single
 * Handheld.Vibrate call.
 */
using SyvaNix.Common;
using UnityEngine;

/// <summary>
/// Shake manager.
/// </summary>
public class ShakeManager
{
	public static void StartLightShakeImpactFeedback()
	{
		if (!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}
	
	public static void StartMediumShakeImpactFeedback()
	{
		if (!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}
	
	public static void StartHeavyShakeImpactFeedback()
	{
		if (!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	}

    public static void StartLightShake()
	{
		if (!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}
	
		Handheld.Vibrate();
	}

    public static void StartMediumShake()
    {
        if (!SettingsData.Instance.HapticFeedbackState)
        {
            return;
        }

        Handheld.Vibrate();
    }

	public static void StartHeavyShake()
	{
		if (!SettingsData.Instance.HapticFeedbackState)
		{
			return;
		}

		Handheld.Vibrate();
	}

	/// <summary>
	/// Calls Handheld.Vibrate without reading the haptic setting.
	/// </summary>
	public static void StartHeavyShakeAfterSearchGame()
	{
		Handheld.Vibrate();
	}
}
