// Stand-in for Simple Android Notifications (the device's local notifications): SendWithAppIcon
// schedules a notification and CancelAll cancels every pending one; the pending notifications
// are kept in NotificationManager.Pending and printed. NotificationParams stands in src.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Star
    }

    public static class NotificationManager
    {
        // Stand-in only: the notifications scheduled and not cancelled, in order.
        public static readonly List<string> Pending = new List<string>();

        private static int _lastId;

        static NotificationManager()
        {
            Engine.OnReset += delegate
            {
                Pending.Clear();
                _lastId = 0;
            };
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            int id = ++_lastId;
            string entry = "#" + id + " in " + delay + ": \"" + title + "\" - \"" + message + "\" (" + smallIcon + ", " + smallIconColor + ")";
            Pending.Add(entry);
            Debug.Log("[Notifications] scheduled " + entry);
            return id;
        }

        public static void CancelAll()
        {
            Debug.Log("[Notifications] cancelled " + Pending.Count + " pending");
            Pending.Clear();
        }
    }
}
