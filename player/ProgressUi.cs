// The game scene's wiring for progress (J20-J25): its panels and popups, in their plainest working form.
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class ProgressUi
    {
        public static void Wire(UI_Panel_Awards awards)
        {
        }

        // The mission sets hold the same goals that the server seed counts; every achievement has
        // three goals.
        public static void WireData(GameObject managers)
        {
            MissionManager missions = managers.GetComponentInChildren<MissionManager>(true);
            missions.missionData = ScriptableObject.CreateInstance<MissionData>();
            int[][] goals = { new[] { 100, 1, 2000 }, new[] { 300, 2, 5000 }, new[] { 1000, 3, 10000 }, new[] { 2000, 5, 20000 }, new[] { 5000, 10, 50000 } };
            MissionType[] second = { MissionType.PickupPowerups, MissionType.ActivateShield, MissionType.PickupMagnet, MissionType.BuyMysteryBox, MissionType.FinishDailyMission };
            for (int i = 0; i < goals.Length; i++)
            {
                missions.missionData.availableMissions.Add(new MissionSet
                {
                    setID = i + 1,
                    Missions = new[]
                    {
                        new Mission { type = MissionType.CollectCoins, amount = goals[i][0], perGame = true },
                        new Mission { type = second[i], amount = goals[i][1], perGame = i < 3 },
                        new Mission { type = MissionType.ScorePoints, amount = goals[i][2], perGame = true }
                    }
                });
            }

            AchievementManager achievements = managers.GetComponentInChildren<AchievementManager>(true);
            achievements.data = ScriptableObject.CreateInstance<AchievementData>();
            foreach (AchievementType type in System.Enum.GetValues(typeof(AchievementType)))
            {
                achievements.data.availableAchievements.Add(new Achievement { id = type, goals = new[] { 1, 5, 20 } });
            }
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<DailyBonusPopup>(PopupType.DailyBonus, p =>
            {
                p.dayImages = Build.Many(6, i => Build.Add<Image>("day" + (i + 1), p.transform));
                p.tickImages = Build.Many(6, i => Build.Add<Image>("tick" + (i + 1), p.transform));
                p.dayLabels = Build.Many(6, i => Build.Label("dayLabel" + (i + 1), p.transform));
                p.rewardLabels = Build.Many(6, i => Build.Label("rewardLabel" + (i + 1), p.transform));
            }));
            list.Add(Popups.Popup<DaillyChallengePopup>(PopupType.DaillyChallange, p => p.letterPrefab = Engine.Prefab(() => Build.Node("Letter", null, typeof(UiPausePanel_CollectableLetter)))));
            list.Add(Popups.Popup<WeeklyChallengePopup>(PopupType.WeeklyChallenge, p =>
            {
                for (int i = 0; i < 3; i++)
                {
                    p.lvls.Add(Build.Add<WeeklyChallengeLevelUI>("level" + (i + 1), p.transform));
                }
            }));
        }
    }
}
