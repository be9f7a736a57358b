// Build scene 2 (the game: the player, the managers of a run, the UI panels) and the theme scene
// that GameData.SCENE_TO_LOAD names.
using System;
using MUI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Build creates the roots in a fixed order and stores the main ones in static fields as it
    /// goes; each wiring step may read only the fields assigned before it runs.
    /// </summary>
    public static class GameScene
    {
        // The scene's main objects, for the areas' wiring while the scene is built.
        public static GameObject Camera;
        public static GameObject PlayerObject;
        public static GameObject Fx;
        public static GameObject Managers;
        public static GameObject Canvas;
        public static GameObject Session;

        public static void Build()
        {
            // The roots' order: the UI first, so that its run-start handlers come before the
            // effects' and it goes before the managers when the scene unloads; the managers before
            // GamePlayManager, so that their Start (the promo video list) comes before the menu shows.
            Canvas = Player.Build.Node("UI", null, typeof(Canvas));
            Camera = Player.Build.Node("Main Camera", null, typeof(Camera), typeof(CameraShake));
            Camera.tag = "MainCamera";
            // These controllers share one object, and later wiring such as InRun.WireTrack fetches
            // ShieldController, RocketWarningController and TutorialManager from it by
            // GetComponent.
            Managers = Player.Build.Node("Managers", null, typeof(ShieldController), typeof(LevelUpManager), typeof(TutorialManager), typeof(SubwayController),
                typeof(RocketWarningController), typeof(SwipeDetector), typeof(Cooldown), typeof(QualityManager), typeof(ChangeLogController),
                typeof(PribeNex.CrossPromotionManager), typeof(MinimalizeTrigger), typeof(Lean.Touch.LeanTouch));
            Player.Build.Node("GamePlayManager", null, typeof(GamePlayManager), typeof(Fasade));
            // The player is built before the interactive manager, which stores its transform, and
            // before InRun.Wire, which reads PlayerObject.
            GameObject player = PlayerRig.Build();
            PlayerObject = player;
            GameObject track = Player.Build.Node("Track", null);
            InteractiveManager interactive = Player.Build.Add<InteractiveManager>("InteractiveManager", null);
            interactive.player = player.transform;
            interactive.container = track.transform;
            GameObject fx = Player.Build.Node("Fx", null, typeof(FxController));
            Fx = fx;
            Player.Build.Node("Puller", fx.transform, typeof(Puller));
            ProgressionManager progression = Player.Build.Add<ProgressionManager>("ProgressionManager", null);
            // The objects progression acts on: the player, the interactive manager, the effects
            // root and the progression object itself.
            progression.progressionObjects = new[] { player, interactive.gameObject, fx, progression.gameObject };
            progression.coinLerpSpeedRange = new Vector2(10f, 20f);
            GameObject session = Player.Build.Node("Session", null, typeof(PowerupManager), typeof(PreLevelBoostManager), typeof(SesionStats), typeof(SocialGoalController));
            Session = session;
            // Needs both Session and PlayerObject to be set, which is why it follows the two
            // assignments above.
            InRun.Wire(session);
            SkinManager skins = Player.Build.Add<SkinManager>("SkinManager", null);
            ShopUi.WireSkins(skins, player.transform);
            Player.Build.Node("AvatarPreview", null, typeof(AvatarPreviewController));
            // The UI is built before Track.Wire, because the track wiring looks up "Panels/InGame"
            // and UI_GamePlayManager under the canvas.
            Ui();
            Track.Wire(interactive);
        }

        private static void Ui()
        {
            GameObject canvas = Canvas;
            Player.Build.Node("TopBar", canvas.transform, typeof(UiTopBar));
            GameObject panels = Player.Build.Node("Panels", canvas.transform);
            // The manager sits on the Panels object, and every panel is created as its child.
            UI_GamePlayManager ui = panels.AddComponent<UI_GamePlayManager>();
            UI_Panel_InGame inGame = Panel<UI_Panel_InGame>(panels);
            UI_Panel_Pause pause = Panel<UI_Panel_Pause>(panels);
            UI_Panel_Result result = Panel<UI_Panel_Result>(panels);
            // Each area is wired right after its panels exist, passing them in directly.
            RunUi.Wire(inGame, pause, result);
            UI_Panel_Awards awards = Panel<UI_Panel_Awards>(panels);
            ProgressUi.Wire(awards);
            UI_Panel_Shop shop = Panel<UI_Panel_Shop>(panels);
            UI_Panel_Zombies zombies = Panel<UI_Panel_Zombies>(panels);
            ShopUi.Wire(shop, zombies);
            UI_Panel_Leaderboards leaderboards = Panel<UI_Panel_Leaderboards>(panels);
            UI_Panel_Contest contest = Panel<UI_Panel_Contest>(panels);
            SocialUi.Wire(leaderboards, contest);
            UI_Panel_MainMenu menu = Panel<UI_Panel_MainMenu>(panels);
            UI_Panel_Settings settings = Panel<UI_Panel_Settings>(panels);
            SystemUi.Wire(menu, settings);
            // All eleven panels go into the manager; the Empty panel is created only here.
            ui.ViewReferences = new MBaseView[] { menu, inGame, pause, result, settings, leaderboards, contest, awards, shop, zombies, Panel<UI_Panel_Empty>(panels) };
            Player.Build.Node("CollectedItemVfx", canvas.transform, typeof(UI_CollectedItemVfx));
            ProgressUi.WireDailyWord(Player.Build.Add<DailyWordMissionNitification>("DailyWordNotification", canvas.transform));
            // The overlay is handed the root Canvas component, not a nested one.
            Player.Build.Node("DebugOverlay", canvas.transform, typeof(UI_Hide)).GetComponent<UI_Hide>().canvas = canvas.GetComponent<Canvas>();
            Scenes.FadeScreen();
        }

        private static T Panel<T>(GameObject parent) where T : MBaseView
        {
            // The object is named after the type without its "UI_Panel_" prefix, so
            // UI_Panel_InGame becomes "InGame", the name that InRun.WireTrack finds as
            // "Panels/InGame".
            return Player.Build.Node(typeof(T).Name.Replace("UI_Panel_", ""), parent.transform, typeof(T)).GetComponent<T>();
        }
    }
}
