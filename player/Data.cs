// The data assets the scenes hold, in their plainest working form: icons and flags, the mission
// sets (the same goals the server seed counts), the achievements with three goals each, and the
// skins with their prefabs.
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
    public static class Data
    {
        private static readonly string[] Icons =
        {
            "_DEFAULT", "_COIN", "_TOKEN", "_DONE", "_VDO", "_ENERGY_DRINK", "_START_BOOST", "_SCORE_BOOST", "_MAGIC_BOX",
            "_CUR_SKIN_16", "item_starter_pack", "item_double_coins"
        };

        public static void Wire(GameObject managers)
        {
            GameData data = managers.GetComponent<GameData>();
            foreach (string id in Icons)
            {
                data.icons.Add(new IconData { id = id, icon = Build.Sprite(id) });
            }
            foreach (string iso in new[] { "PL", "GB", "DE", "RU", "US" })
            {
                data.flags.Add(Build.Sprite(iso));
            }
            data.defaultProfileAvatar = new Texture2D(1, 1) { name = "defaultProfileAvatar" };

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

        public static void WireSkins(SkinManager skins, Transform player)
        {
            skins.skinRawData = ScriptableObject.CreateInstance<SkinDataScriptable>();
            string[] ids = { "_BUDDY_01", "_BUDDY_02", "_BUDDY_03", "_BUDDY_04", "_BUDDY_16" };
            SkinAbility[] abilities = { SkinAbility.noAbility, SkinAbility.noAbility, SkinAbility.coins10PercentMore, SkinAbility.scoreX2Miltipler, SkinAbility.scoreX2Miltipler };
            for (int i = 0; i < ids.Length; i++)
            {
                string id = ids[i];
                skins.skinRawData.implementedSkins.Add(new SkinData
                {
                    skinID = id,
                    nameID = "__NAME" + id,
                    availableDefault = i < 2,
                    ability = abilities[i],
                    prefab = Engine.Prefab(() => Build.Node(id, null, typeof(SkinReferenceHolder)))
                });
            }
            for (int slot = 0; slot < 2; slot++)
            {
                skins.skinContainers.Add(new SkinContainer
                {
                    containerID = "SKIN_SLOT_" + slot,
                    skinStot = Build.Node("SkinSlot" + slot, player).transform
                });
            }
        }
    }
}
