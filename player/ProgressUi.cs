// The game scene's wiring for progress (J20-J25): its panels and popups, in their plainest working form.
using System;
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class ProgressUi
    {
        // The Awards panel's tabs; "social" adds the friend rewards tab with AddTab.
        public static ViewSubCategoryController AwardsTabs;

        // The Awards panel: its badges, and the missions and achievements tabs (missions first).
        public static void Wire(UI_Panel_Awards awards)
        {
            Transform root = awards.transform;
            awards.achievementsCounter = Build.Node("achievementsCounter", root);
            awards.achievementsCounterLabel = Build.Label("label", awards.achievementsCounter.transform);
            awards.friendRewardsCounter = Build.Node("friendRewardsCounter", root);
            awards.friendRewardsCounterLabel = Build.Label("label", awards.friendRewardsCounter.transform);
            // AwardsTabs must be stored before the AddTab calls below, because AddTab reads it;
            // calling AddTab first would find it null.
            AwardsTabs = Build.Add<ViewSubCategoryController>("AwardsTabs", root);
            // The default id must match an id given to AddTab; "missions" is the first tab added.
            AwardsTabs.defaultSubcategory = "missions";
            awards.subController = AwardsTabs;

            UI_Subpanel_Missions missions = AddTab("missions").AddComponent<UI_Subpanel_Missions>();
            missions.missionContainer = Build.Node("missionContainer", missions.transform);
            missions.noMissionContainer = Build.Node("noMissionContainer", missions.transform);
            Localized(missions.noMissionContainer.transform, "__MISSION_DONE_TOOLTIP");
            // Three rows under missionContainer, named from i + 1, so a zero-based index gives
            // mission1 to mission3.
            missions.achievementItems = Build.Many(3, i => MissionItem("mission" + (i + 1), missions.missionContainer.transform));

            UI_Subpanel_Achievements achievements = AddTab("achievements").AddComponent<UI_Subpanel_Achievements>();
            // One entry per AchievementType value, named after the value and added in enum order.
            // The "unlocked" node holds only titleUnlocked. The body holds the title, reward,
            // progress label, stars and claim button.
            foreach (AchievementType type in Enum.GetValues(typeof(AchievementType)))
            {
                UI_AchievementEntry entry = Build.Add<UI_AchievementEntry>(type.ToString(), achievements.transform);
                entry.type = type;
                entry.achievementUnlocked = Build.Node("unlocked", entry.transform);
                entry.titleUnlocked = Build.Label("titleUnlocked", entry.achievementUnlocked.transform);
                entry.achievementBody = Build.Node("body", entry.transform);
                Transform body = entry.achievementBody.transform;
                entry.title = Build.Label("title", body);
                entry.rewardContainer = Build.Node("reward", body);
                entry.award = Build.Label("award", entry.rewardContainer.transform);
                entry.precentLabel = Build.Label("progress", body);
                // There are three star labels, matching the three goals that WireData gives every
                // achievement; all start hidden.
                entry.stars = Build.Many(3, i => Build.Label("star" + (i + 1), body, "*").gameObject);
                Array.ForEach(entry.stars, s => s.SetActive(false));
                entry.btnClaim = Build.Node("btnClaim", body);
                Localized(entry.btnClaim.transform, "__CLAIM");
                achievements.achievementsEntries.Add(entry);
            }

            // The level bar's manager fills the run panel's bar and plays the confetti.
            LevelUpManager level = GameScene.Managers.GetComponent<LevelUpManager>();
            // Searches the Awards panel's parent, inactive children included, for the in-game
            // panel, so the Awards panel must sit under the same parent as UI_Panel_InGame.
            level.uiGAmePanel = root.parent.GetComponentInChildren<UI_Panel_InGame>(true);
            level.fxController = GameScene.Fx.GetComponent<FxController>();
        }

        // The daily word banner of a run: its Show clip slides it in (sound) and hides it at its end.
        public static void WireDailyWord(DailyWordMissionNitification banner)
        {
            AnimationClip show = new AnimationClip { name = "Show", length = 3f };
            show.AddEvent(new AnimationEvent { functionName = "PlaySlideSound", time = 0f });
            // OnPopupHided fires at 3 s, which is the clip's full length, so the banner hides
            // itself when the slide ends.
            show.AddEvent(new AnimationEvent { functionName = "OnPopupHided", time = 3f });
            banner.animator = Build.Animator(banner.gameObject, Build.Clip("Idle", 0f), show);
        }

        // A tab of the Awards panel (its button and its content, hidden until shown); returns the content.
        public static GameObject AddTab(string id)
        {
            // The button goes under AwardsTabs, named id + "Tab". The content is named id and goes
            // under AwardsTabs' parent, which is the Awards panel when called from Wire.
            GameObject button = Build.Node(id + "Tab", AwardsTabs.transform, typeof(Button));
            Build.Animator(button, "Normal", "Disabled");
            ViewSubCategory tab = button.AddComponent<ViewSubCategory>();
            tab.id = id;
            tab.content = Build.Node(id, AwardsTabs.transform.parent);
            tab.content.SetActive(false);
            // Tabs are registered in call order: missions, then achievements, then any added later
            // such as the friend rewards tab.
            AwardsTabs.subcategories.Add(tab);
            return tab.content;
        }

        // A row of a missions list: text, bar, "n / goal" and the done cover.
        public static UI_MissionItem MissionItem(string name, Transform parent)
        {
            UI_MissionItem item = Build.Add<UI_MissionItem>(name, parent);
            item.cover = Build.Node("cover", item.transform);
            Localized(item.cover.transform, "__COMPLETED");
            item.cover.SetActive(false);
            return item;
        }

        // The mission sets hold the same goals that the server seed counts; every achievement has
        // three goals.
        public static void WireData(GameObject managers)
        {
            // Passing true finds the manager even when its object is inactive.
            MissionManager missions = managers.GetComponentInChildren<MissionManager>(true);
            missions.missionData = ScriptableObject.CreateInstance<MissionData>();
            // Each row i feeds set i + 1 as coins, the second mission's amount and score,
            // index-aligned with the second array, so both must stay the same length. Example: set
            // 2 gives 300 coins, 2 ActivateShield and 5000 points.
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
                // Two skins are owned from the start, so the skins achievement counts from three.
                int[] steps = type == AchievementType.Ach_UnlockSkins ? new[] { 3, 4, 5 } : new[] { 1, 5, 20 };
                achievements.data.availableAchievements.Add(new Achievement { id = type, goals = steps });
            }
        }

        // A label whose text is the current language's text of the key.
        private static void Localized(Transform parent, string id)
        {
            // The LocalizedLabel sits on the label object itself, keyed by id.
            Build.Label("label", parent).gameObject.AddComponent<PribeNex.LocalizedLabel>().id = id;
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<DailyBonusPopup>(PopupType.DailyBonus, p =>
            {
                // The four arrays have six items each and are meant to be read by the same day
                // index. All tick images start disabled.
                p.dayImages = Build.Many(6, i => Build.Add<Image>("day" + (i + 1), p.transform));
                p.tickImages = Build.Many(6, i => Build.Add<Image>("tick" + (i + 1), p.transform));
                Array.ForEach(p.tickImages, t => t.enabled = false);
                p.dayLabels = Build.Many(6, i => Build.Label("dayLabel" + (i + 1), p.transform));
                p.rewardLabels = Build.Many(6, i => Build.Label("rewardLabel" + (i + 1), p.transform));
            }));
            list.Add(Popups.Popup<DaillyChallengePopup>(PopupType.DaillyChallange, p =>
            {
                p.dailyMissionEnabledObject = Build.Node("enabled", p.transform);
                // The letter container is the enabled object itself, so letters appear only while
                // it is active.
                p.letterContainer = p.dailyMissionEnabledObject.transform;
                p.dailyMissionDisabledObject = Build.Node("disabled", p.transform);
                p.nextDailyMissionTimer = Build.Label("nextDailyMissionTimer", p.dailyMissionDisabledObject.transform);
                // This letter prefab has only the component, without the label and tick children
                // that the pause panel's letter prefab in RunUi adds.
                p.letterPrefab = Engine.Prefab(() => Build.Node("Letter", null, typeof(UiPausePanel_CollectableLetter)));
            }));
            list.Add(Popups.Popup<WeeklyChallengePopup>(PopupType.WeeklyChallenge, p =>
            {
                for (int i = 0; i < 3; i++)
                {
                    // Three level rows are appended to lvls in order, named level1 to level3.
                    p.lvls.Add(Build.Add<WeeklyChallengeLevelUI>("level" + (i + 1), p.transform));
                }
            }));
        }
    }
}
