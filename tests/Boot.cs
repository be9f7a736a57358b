// Starts the game for a test as the start does (tests/ shares player/'s scene registration),
// with the engine and every stand-in reset first.
using System.Linq;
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

    // A new player picks a nickname and reaches the main menu; the daily bonus popup that greets
    // the first day is closed.
    public static void ToMainMenu()
    {
        Start();
        Engine.Run(6f);
        Commands.Type("Tester");
        Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        Tap("DailyBonusPopup", "OnButtonClose");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Screen());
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
