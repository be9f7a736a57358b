/*
 * Sends two custom Unity Analytics events from static methods: one with no parameters at session
 * start, and one recording a click on a promoted game with the platform and the game's name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace PribeNex
{
    public class CoreAnalytics
    {
        public static void OnGameSessionStarted()
        {   //Issue #46: when application is launched
            Analytics.CustomEvent("GameSessionStarted");  // this event is not a Abstract Interface...dont forget to enable in Unity Project Settings
        }

        public static void CrossPlatformClick(string name)
        {
            // The platform value is the RuntimePlatform enum name, so clicks on the same product
            // from different platforms can be told apart.
            var contextInfo = new Dictionary<string, object>() {
                { "platform" , Application.platform.ToString() },
                { "product"  , name } };

            Analytics.CustomEvent("CrossPlatformClick", contextInfo);  // this event is not a Abstract Interface...dont forget to enable in Unity Project Settings
        }
    }
}
