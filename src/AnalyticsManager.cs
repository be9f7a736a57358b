/*
 * The game's analytics events, each sent as a Unity Analytics custom event with its values.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsManager
{
    /// <summary>
    /// score is a long while the other numeric values are ints; each key in the dictionary becomes
    /// an event parameter name.
    /// </summary>
    public static void Event_OnGameOver(int time, long score, int distance, int coins, string info)
    {
        Send("GameOver", new Dictionary<string, object>()
        {
            { "time", time },
            { "score", score },
            { "distance", distance },
            { "coins", coins },
            { "info", info },
        });
    }

    public static void Event_OnRevive(int tokenPrice)
    {
        Send("Revive", new Dictionary<string, object>() { { "tokenPrice", tokenPrice } });
    }

    public static void OnPlayerWatchedAdDuringRevive()
    {
        // Events that carry no values still pass an empty dictionary.
        Send("ReviveByVideo", new Dictionary<string, object>());
    }

    public static void Event_OnShieldActivated()
    {
        Send("ShieldActivated", new Dictionary<string, object>());
    }

    public static void Event_OnMysteryBoxPurchased()
    {
        Send("MysteryBoxPurchased", new Dictionary<string, object>());
    }

    /// <summary>
    /// The parameter keys are "mission" and "set", not the argument names.
    /// </summary>
    public static void Event_OnMissionSkipped(int missionIndex, int setID)
    {
        Send("MissionSkipped", new Dictionary<string, object>()
        {
            { "mission", missionIndex },
            { "set", setID },
        });
    }

    public static void Event_OnAllMissionsFinished()
    {
        Send("AllMissionsFinished", new Dictionary<string, object>());
    }

    public static void Event_OnWeeklyQuestDone(int level)
    {
        Send("WeeklyQuestDone", new Dictionary<string, object>() { { "level", level } });
    }

    /// <summary>
    /// The product short code is sent under the key "product".
    /// </summary>
    public static void LogOnIapPurchasedEvent(string shortCode)
    {
        Send("IapPurchased", new Dictionary<string, object>() { { "product", shortCode } });
    }

    /// <summary>
    /// Every event above goes through here, passing its name and values to Analytics.CustomEvent;
    /// the result that call returns is discarded.
    /// </summary>
    private static void Send(string eventName, IDictionary<string, object> eventData)
    {
        Analytics.CustomEvent(eventName, eventData);
    }
}
