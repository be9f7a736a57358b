/*
 * Holds the promoted-games list as a project asset, created from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

namespace PribeNex
{
    [CreateAssetMenu(fileName = "CrossPlatformGames", menuName = "PribeNex/CrossPlatformGames", order = 1)]
    public class CrossPlatformGamesScriptable : ScriptableObject
    {
        public List<MoreGamesEntry> gamesEntries = new List<MoreGamesEntry>();
    }

}
