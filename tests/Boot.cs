// Starts the game for a test as the start does (tests/ shares player/'s scene registration),
// with the engine and every stand-in reset first.
using System;
using System.Linq;
using GameSparks.StandIn;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public static class Boot
{
    public static void Start()
    {
        // As in a fresh process: no handler left by an earlier test's objects (pickups and rockets
        // on the track stay subscribed until put back, and a reset only destroys them).
        foreach (System.Reflection.FieldInfo field in typeof(GlobalMessenger).GetFields())
        {
            field.SetValue(null, null);
        }
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    // A new player picks a nickname and reaches the main menu; `arrange` sets the server up before
    // the login, and a returning player has the tutorial done. The daily bonus and change log
    // popups that greet a first start are closed.
    public static void ToMainMenu(Action<ServerState> arrange = null, bool tutorialDone = false)
    {
        Start();
        if (tutorialDone)
        {
            PlayerPrefs.SetInt("IS_IN_TUTORIAL_2", 0);
        }
        arrange?.Invoke(GsServer.State);
        Engine.Run(6f);
        Commands.Type("Tester");
        Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        Tap("DailyBonusPopup", "OnButtonClose");
        if (UnityEngine.Object.FindObjectOfType<ChangeLogPopup>() != null)
        {
            Tap("ChangeLogPopup", "Close");
        }
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Screen());
    }

    // Runs the frame loop until `done`; with `revive`, a death is revived with tokens, as a
    // player would.
    public static bool RunUntil(Func<bool> done, float seconds = 40f, bool revive = false)
    {
        for (float t = 0f; t < seconds; t += 0.1f)
        {
            if (done())
            {
                return true;
            }
            RevivePopup popup = UnityEngine.Object.FindObjectOfType<RevivePopup>();
            if (revive && popup != null)
            {
                popup.OnBtnRevive();
            }
            Engine.Run(0.1f);
        }
        return done();
    }

    // The weights of every progression set: coins, easy, medium, hard obstacles.
    public static void Balance(int coins, int easy, int medium = 0, int hard = 0)
    {
        foreach (ProgressionSet set in UnityEngine.Object.FindObjectOfType<InteractiveManager>().gameProgression)
        {
            set.balance = new ObstacleBalanceData { coins = coins, easy = easy, medium = medium, hard = hard };
        }
    }

    public static object Tap(string target, string method, string argument = null) => Commands.Tap(target, method, argument);

    public static string Screen() => Commands.Screen();

    public static string Label(string path) =>
        Screen().Split('\n').Where(l => l.Trim().StartsWith(path + ": ")).Select(l => l.Trim().Substring(path.Length + 2)).FirstOrDefault();

    public static void NoExceptions()
    {
        Assert.Empty(Engine.Exceptions);
    }
}
