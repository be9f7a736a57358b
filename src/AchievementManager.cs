/*
 * Achievement progress. The goals come from the data asset; the player's progress
 * (currentAchievements) comes from the server as JSON and goes back to it after every change
 * through GsController.UpdateAchievements. Progress is one count over all levels, added (or set)
 * up to the last level's goal; reaching the current goal makes the achievement claimable, and claiming pays
 * ConstData.ACHIEVEMENT_REWARDS[lvl] through the server and moves to the next level.
 */
using System;
using System.Linq;
using UnityEngine;

public class AchievementManager : MSingleton<AchievementManager>
{
    public AchievementData data;
    public UserAchievements currentAchievements = new UserAchievements();
    public Action onAchievementUnlocked;

    public void SetAchievementData(string json)
    {
        UserAchievements achievements = JsonUtility.FromJson<UserAchievements>(json);

        if (achievements == null)
        {
            achievements = new UserAchievements();
        }

        currentAchievements = achievements;
    }

    public void UpdateAchievement(AchievementType type, int value = 1, bool absolute = false)
    {
        Achievement achievement = GetAchievement(type);

        if (achievement == null)
        {
            return;
        }

        UserAchievementData userData = GetUserData(type);

        if (userData == null)
        {
            userData = new UserAchievementData() { id = (int)type };
            currentAchievements.userAchievementData.Add(userData);
        }

        if (userData.lvl >= achievement.goals.Length)
        {
            return;
        }

        int goal = achievement.goals[userData.lvl];
        bool wasReady = userData.value >= goal;
        int newValue = Mathf.Clamp(absolute ? value : userData.value + value, 0, achievement.goals[achievement.goals.Length - 1]);

        if (newValue == userData.value)
        {
            return;
        }

        userData.value = newValue;
        SaveAchievements();

        if (!wasReady && newValue >= goal && onAchievementUnlocked != null)
        {
            onAchievementUnlocked();
        }
    }

    public int GetNumberOfReadyToClaimAchievements()
    {
        if (data == null)
        {
            return 0;
        }

        return data.availableAchievements.Count(o => IsReadyToClaim(o, GetUserData(o.id)));
    }

    public void ClaimAchievement(AchievementType type, Action onClaimed)
    {
        Achievement achievement = GetAchievement(type);
        UserAchievementData userData = GetUserData(type);

        if (!IsReadyToClaim(achievement, userData))
        {
            return;
        }

        int claimedLevel = userData.lvl;

        GsController.OnAchievementDone(ConstData.ACHIEVEMENT_REWARDS[claimedLevel], () =>
        {
            // Looked up again: the progress may have been replaced by the server's copy meanwhile.
            UserAchievementData current = GetUserData(type);

            if (current != null && current.lvl == claimedLevel)
            {
                current.lvl++;
                SaveAchievements();
            }

            if (onClaimed != null)
            {
                onClaimed();
            }
        });
    }

    private bool IsReadyToClaim(Achievement achievement, UserAchievementData userData)
    {
        return achievement != null && userData != null
            && userData.lvl < achievement.goals.Length
            && userData.value >= achievement.goals[userData.lvl];
    }

    private Achievement GetAchievement(AchievementType type)
    {
        if (data == null)
        {
            return null;
        }

        return data.availableAchievements.SingleOrDefault(o => o.id == type);
    }

    private UserAchievementData GetUserData(AchievementType type)
    {
        return currentAchievements.userAchievementData.SingleOrDefault(o => o.id == (int)type);
    }

    private void SaveAchievements()
    {
        GsController.UpdateAchievements(JsonUtility.ToJson(currentAchievements));
    }
}
