/*
 * A data asset holding the list of achievements with their per-level goals.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementData", menuName = "Scriptable/AchievementData", order = 1)]
public class AchievementData : ScriptableObject
{
    public List<Achievement> availableAchievements = new List<Achievement>();
}
