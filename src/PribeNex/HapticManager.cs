/*
 * Haptic feedback over the device's vibration, which only Android supports here.
 */
using UnityEngine;

namespace PribeNex
{
    public static class HapticManager
    {
        /// <summary>
        /// Only Android counts as supported, so both calls do nothing on iOS, in the editor and on
        /// other platforms.
        /// </summary>
        public static bool IsSupported()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static void Impact(ImpactFeedback feedback)
        {
            if (IsSupported())
            {
                Handheld.Vibrate();
            }
        }

        /// <summary>
        /// Selection gives the same default vibration as Impact.
        /// </summary>
        public static void Selection()
        {
            if (IsSupported())
            {
                Handheld.Vibrate();
            }
        }
    }
}
