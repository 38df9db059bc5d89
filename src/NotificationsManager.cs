using System;
using UnityEngine;

using Assets.SimpleAndroidNotifications;

/// <summary>
/// The device's local notifications: tells the player when the free gift can be claimed again.
/// Notifications are on unless the player turned them off in the settings.
/// </summary>
public class NotificationsManager : GameObjectSingletone<NotificationsManager>
{
	private const string FreeGiftTitleKey = "Notification_FreeGiftTitle";
	private const string FreeGiftMessageKey = "Notification_FreeGiftMessage";

	private int freeGiftNotificationId = -1;

	public static bool HasAllowedNotifications
	{
		get { return PlayerPrefsManager.GetInt(SettingsDataPrefsKeys.AllowNotifications, 1, false) == 1; }
	}

	/// <summary>
	/// Replaces the last free gift notification with one for when the current countdown ends, but
	/// never sooner than FreeGiftData.ClaimGiftNotificationMinDelaySeconds.
	/// </summary>
	public void ScheduleFreeGiftNotification()
	{
		if (freeGiftNotificationId >= 0)
		{
			NotificationManager.Cancel(freeGiftNotificationId);
		}

		int delaySeconds = Mathf.Max(FreeGiftData.Instance.FreeGiftCountdownSeconds, FreeGiftData.ClaimGiftNotificationMinDelaySeconds);
		freeGiftNotificationId = NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(delaySeconds),
			GameStrings.GetLocalizedString(FreeGiftTitleKey), GameStrings.GetLocalizedString(FreeGiftMessageKey), Color.white);
	}
}
