// The build scenes as the host registers them: 0 preload (with the managers that survive every
// scene load), 1 login, 2 the game, and the theme scene that ThemeScene names; plus the Resources
// folders. Slots that the scripts read but these scenes leave unset hold what the engine
// stand-in gives an unwired slot (the scene's component of that type, else a blank object).
using UnityEngine;

namespace Player
{
    public static class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene(0, "Preload", Preload);
            Engine.RegisterScene(1, "Login", Login);
            Engine.RegisterScene(2, "Game", GameScene.Build);
            Engine.RegisterScene((int)ThemeScene.Night, ThemeScene.Night.ToString(), Environment.Build);
            foreach (string font in new[] { "DefaultFont", "thFont", "ruFont" })
            {
                Resources.Register(font, new Font { name = font });
            }
            Track.RegisterResources();
        }

        private static void Preload()
        {
            Build.Node("PreloadController", null, typeof(PreloadController));

            // GameData and GsController keep this root with DontDestroyOnLoad; ReloadGame and the
            // error popup destroy it before loading scene 0 again.
            GameObject managers = Build.Node("Managers", null, typeof(GameData), typeof(GsController), typeof(RemoteData));
            Transform root = managers.transform;
            SystemUi.WireSound(Build.Add<SoundManager>("SoundManager", root));
            Popups.Wire(Build.Add<PopupManager>("PopupManager", root));
            Build.Node("ProgressManagers", root, typeof(AchievementManager), typeof(MissionManager), typeof(DailyChallengeManager),
                typeof(DailyBonusCounter), typeof(WeeklyChallengeManager), typeof(TournamentController));
            Data.Wire(managers);
            ProgressUi.WireData(managers);
            Build.Node("FBProxy", root, typeof(FBProxy));
            Build.Node("AdMediation", root, typeof(PribeNex.AdMediation));
            Build.Node("IapManager", root, typeof(IapManager));
        }

        private static void Login()
        {
            Build.Node("LoginController", null, typeof(LoginController));
            FadeScreen();
        }

        public static FadeScreenController FadeScreen()
        {
            GameObject go = Build.Node("FadeScreen", null);
            FadeScreenController fade = go.AddComponent<FadeScreenController>();
            fade.fadeAnimator = Build.Animator(go,
                Build.Clip("Idle", 0f),
                Build.Clip("FadeIn", 0.5f, "OnFadeIn"),
                Build.Clip("FadeOut", 0.5f, "OnFadeOut"),
                Build.Clip("FadeInDelayed", 0.75f, "OnFadeIn"),
                Build.Clip("FadeOutWhite", 0.5f, "OnFadeOut"));
            return fade;
        }
    }
}
