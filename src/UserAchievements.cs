using System;
using System.Collections.Generic;

/// <summary>
/// The player's achievement progress as saved on the server (JsonUtility JSON).
/// </summary>
[Serializable]
public class UserAchievements
{
    public List<UserAchievementData> userAchievementData = new List<UserAchievementData>();
}
