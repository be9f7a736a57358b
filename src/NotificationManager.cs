/*
 * Wraps Simple Android Notifications so the game keeps at most one pending local notification:
 * scheduling first cancels every pending one, then sends the new one.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public static class NotificationManager{
    private static bool isInitialized = false;

    public static void InitializeNotificationManager()
    {
        if (!isInitialized)
        {
            isInitialized = true;
        }
    }
	
    public static void SetLocalNotiffication(TimeSpan timeToshow, string title, string message)
    {
       if(!isInitialized)
            InitializeNotificationManager();
        CancelAllLocalNotiffications();

        // Fully qualified because this class shares the library class's name; the notification is
        // due after timeToshow, with the app icon, red and the star icon passed along.
        Assets.SimpleAndroidNotifications.NotificationManager.SendWithAppIcon(timeToshow, title, message, Color.red, NotificationIcon.Star);
    }

    public static void CancelAllLocalNotiffications()
    {
        if (!isInitialized)
            InitializeNotificationManager();

        Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
    }
}
