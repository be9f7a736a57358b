using System;

/// <summary>
/// One achievement: its type and the goal of each of its three levels.
/// </summary>
[Serializable]
public class Achievement
{
    public AchievementType id;
    public int[] goals = new int[3];
}
