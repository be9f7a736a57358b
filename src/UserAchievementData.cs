using System;

/// <summary>
/// The player's progress on one achievement: id is (int)AchievementType, lvl the level reached
/// (0..3, 3 = all done) and value the progress towards the goal of that level.
/// </summary>
[Serializable]
public class UserAchievementData
{
    public int id;
    public int lvl;
    public int value;
}
