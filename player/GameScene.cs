// Build scene 2 (the game: the player, the managers of a run, the UI panels) and the theme scene
// that GameData.SCENE_TO_LOAD names.
using System;
using MUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class GameScene
    {
        public static void Build()
        {
            GameObject camera = Player.Build.Node("Main Camera", null, typeof(Camera), typeof(CameraShake));
            camera.tag = "MainCamera";
            Player.Build.Node("GamePlayManager", null, typeof(GamePlayManager), typeof(Fasade));
            GameObject player = PlayerRig.Build();
            GameObject track = Player.Build.Node("Track", null);
            InteractiveManager interactive = Player.Build.Add<InteractiveManager>("InteractiveManager", null);
            interactive.player = player.transform;
            interactive.container = track.transform;
            Track.Wire(interactive);
            GameObject fx = Player.Build.Node("Fx", null, typeof(FxController));
            Player.Build.Node("Puller", fx.transform, typeof(Puller));
            ProgressionManager progression = Player.Build.Add<ProgressionManager>("ProgressionManager", null);
            progression.progressionObjects = new[] { player, interactive.gameObject, fx, progression.gameObject };
            GameObject session = Player.Build.Node("Session", null, typeof(PowerupManager), typeof(PreLevelBoostManager), typeof(SesionStats), typeof(SocialGoalController));
            PowerupManager powerups = session.GetComponent<PowerupManager>();
            foreach (Type type in new[] { typeof(PowerupDoubleScore), typeof(PowerupMagnet), typeof(PowerupJet), typeof(PowerupSpeedBoost), typeof(PowerupStartBoost) })
            {
                powerups.availablePowerups.Add((BasePowerup)Player.Build.Node(type.Name, session.transform).AddComponent(type));
            }
            // Lists indexed by character slot; skins replace their entries when created.
            session.GetComponentInChildren<PowerupJet>().jets.AddRange(new GameObject[2]);
            session.GetComponentInChildren<PowerupSpeedBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);
            session.GetComponentInChildren<PowerupStartBoost>().playerReferences.AddRange(new SkinReferenceHolder[2]);
            Player.Build.Node("Managers", null, typeof(ShieldController), typeof(LevelUpManager), typeof(TutorialManager), typeof(SubwayController),
                typeof(RocketWarningController), typeof(SwipeDetector), typeof(Cooldown), typeof(QualityManager), typeof(ChangeLogController),
                typeof(PribeNex.CrossPromotionManager), typeof(MinimalizeTrigger), typeof(Lean.Touch.LeanTouch));
            SkinManager skins = Player.Build.Add<SkinManager>("SkinManager", null);
            Data.WireSkins(skins, player.transform);
            Player.Build.Node("AvatarPreview", null, typeof(AvatarPreviewController));
            Ui();
        }

        private static void Ui()
        {
            GameObject canvas = Player.Build.Node("UI", null, typeof(Canvas));
            Player.Build.Node("TopBar", canvas.transform, typeof(UiTopBar));
            GameObject panels = Player.Build.Node("Panels", canvas.transform);
            UI_GamePlayManager ui = panels.AddComponent<UI_GamePlayManager>();
            ui.ViewReferences = new MBaseView[]
            {
                Panel<UI_Panel_MainMenu>(panels), Panel<UI_Panel_InGame>(panels), Panel<UI_Panel_Pause>(panels),
                Panel<UI_Panel_Result>(panels), Panel<UI_Panel_Settings>(panels), Panel<UI_Panel_Leaderboards>(panels),
                Panel<UI_Panel_Contest>(panels), Panel<UI_Panel_Awards>(panels), Panel<UI_Panel_Shop>(panels),
                Panel<UI_Panel_Zombies>(panels), Panel<UI_Panel_Empty>(panels)
            };
            Player.Build.Node("CollectedItemVfx", canvas.transform, typeof(UI_CollectedItemVfx));
            Player.Build.Node("DailyWordNotification", canvas.transform, typeof(DailyWordMissionNitification));
            Player.Build.Node("DebugOverlay", canvas.transform, typeof(UI_Hide));
            Scenes.FadeScreen();
        }

        private static T Panel<T>(GameObject parent) where T : MBaseView
        {
            return Player.Build.Node(typeof(T).Name.Replace("UI_Panel_", ""), parent.transform, typeof(T)).GetComponent<T>();
        }

        public static void BuildTheme()
        {
            Player.Build.Node("EnviroManager", null, typeof(EnviroManager));
            Player.Build.Node("MenuLight", null, typeof(LightBeamFx));
            Player.Build.Node("MenuBuddy", null, typeof(Buddy16_AnimationEvents));
        }
    }
}
