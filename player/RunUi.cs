// The game scene's wiring for the run (J5-J12): the in-game, pause and result panels and the
// revive popup, in their plainest working form (labels the scripts leave unset are the blank
// children the engine stand-in gives them, named after their fields).
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class RunUi
    {
        public static void Wire(UI_Panel_InGame inGame, UI_Panel_Pause pause, UI_Panel_Result result)
        {
            // Pause: the body (daily word letters or the time to the next word, the three
            // missions) and the resume counter shown in its place.
            Transform body = Build.Node("panelBody", pause.transform).transform;
            pause.panelBody = body.gameObject;
            pause.panelCounter = Build.Node("panelCounter", pause.transform);
            pause.counterLabel = Build.Label("counterLabel", pause.panelCounter.transform);
            pause.dailyMissionEnabledObject = Build.Node("dailyWord", body);
            pause.letterContainer = pause.dailyMissionEnabledObject.transform;
            pause.letterPrefab = Engine.Prefab(() =>
            {
                UiPausePanel_CollectableLetter letter = Build.Add<UiPausePanel_CollectableLetter>("Letter", null);
                letter.label = Build.Label("label", letter.transform);
                letter.tick = Build.Node("tick", letter.transform);
                return letter.gameObject;
            });
            pause.dailyMissionDisabledObject = Build.Node("noDailyWord", body);
            pause.nextDailyMissionTimer = Build.Label("nextDailyMissionTimer", pause.dailyMissionDisabledObject.transform);
            pause.missionContainer = Build.Node("missionContainer", body);
            pause.noMissionContainer = Build.Node("noMissionContainer", body);
            pause.achievementItems = Build.Many(3, i => ProgressUi.MissionItem("mission" + (i + 1), pause.missionContainer.transform));

            result.subController = Build.Add<ViewSubCategoryController>("ResultTabs", result.transform);
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<RevivePopup>(PopupType.Revive, p => p.adsReviveBtn = Build.Label("adsReviveBtn", p.transform, "Watch video").gameObject));
        }
    }
}
