// Stand-in for the Simple Android Notifications plugin's NotificationManager (Assets.SimpleAndroidNotifications): the
// device's local notifications. It logs each one and keeps those scheduled, until cancelled, in Scheduled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public class Notification
        {
            public int Id;
            public TimeSpan Delay;
            public string Title, Message;
        }

        public static readonly List<Notification> Scheduled = new List<Notification>();

        private static int lastId;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor)
        {
            Debug.Log("Notification in " + delay + ": " + title + " - " + message);
            Scheduled.Add(new Notification { Id = ++lastId, Delay = delay, Title = title, Message = message });
            return lastId;
        }

        public static void Cancel(int id)
        {
            Debug.Log("Notification " + id + " cancelled");
            Scheduled.RemoveAll(n => n.Id == id);
        }
    }
}
