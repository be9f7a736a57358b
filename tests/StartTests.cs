/*
 * Boot-flow tests drive the game from launch to the main menu through the shared Boot and Engine
 * helpers, and check labels, scene objects and GsServer.State. Each test begins with Boot.Start or
 * Boot.ToMainMenu. Tests that begin with Boot.Start run the engine for several seconds before
 * tapping, so that the popup they tap has appeared. Taps name an object and a handler method, and
 * results are read back from Screen() text or from server state.
 */
using GameSparks.Core;
using GameSparks.StandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void BootLoadsTheAccountAndShowsTheMainMenu()
    {
        Boot.ToMainMenu();

        Assert.Equal("5000", Boot.Label("UI/TopBar/coinsLabel"));
        Assert.Equal("50", Boot.Label("UI/TopBar/tokensLabel"));
        Assert.NotNull(Object.FindObjectOfType<EnviroManager>());
        Boot.NoExceptions();
    }

    [Fact]
    public void AnEmptyNicknameGivesTheTooltipAndANameReachesTheServer()
    {
        Boot.Start();
        // Six seconds of engine time take the boot far enough that SetNamePopup can be tapped.
        Engine.Run(6f);

        Boot.Tap("SetNamePopup", "OnClick");
        Assert.Contains("Tooltip(Clone)/label: Type your nickname", Boot.Screen());
        // The empty name is refused on the client, so nothing reaches the server and displayName
        // stays null.
        Assert.Null(GsServer.State.player.displayName);

        Player.Commands.Type("Tester");
        Boot.Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        Assert.Equal("Tester", GsServer.State.player.displayName);
        // Only the name is sent; the player record gets no password.
        Assert.Null(GsServer.State.player.password);
        Assert.Contains("panel: MainMenu", Boot.Screen());
    }

    [Fact]
    public void AConfigWithoutTheAppVersionAsksForAnUpdate()
    {
        Boot.Start();
        // supportedVersions is replaced before the engine runs, so the boot reads a config that
        // lists only 0.9 and not the app's version.
        GsServer.State.gameConfig["supportedVersions"] = new JArray("0.9");
        Engine.Run(6f);

        Assert.Contains("popups: Update", Boot.Screen());
        Boot.Tap("UpdatePopup", "OnButtonUpdate");
        Assert.Single(Application.OpenedUrls);
        Assert.Null(Object.FindObjectOfType<SetNamePopup>());
    }

    [Fact]
    public void NoServerForTenSecondsGivesE16AndTheErrorRestartsAtSceneZero()
    {
        Boot.Start();
        GS.StandInOffline = true;
        // Nine seconds offline is under the ten-second limit, so no error shows yet; three more
        // seconds, twelve in all, pass it.
        Engine.Run(9f);
        Assert.DoesNotContain("ErrorPopup", Boot.Screen());
        Engine.Run(3f);
        Assert.Contains("labelTitle: Error, (E16)", Boot.Screen());

        // The old instance is kept so its destruction can be checked: a destroyed
        // UnityEngine.Object converts to false.
        GameData before = GameData.Instance;
        Boot.Tap("ErrorPopup", "OnClick");
        Engine.Run(0.1f);
        Assert.False(before);
        Assert.NotNull(Object.FindObjectOfType<PreloadController>());
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    // A name of spaces passes the popup's own check; the server refuses it.
    [Fact]
    public void AFailedRequestGivesItsErrorPopup()
    {
        Boot.Start();
        Engine.Run(6f);

        Player.Commands.Execute("type   ");
        Boot.Tap("SetNamePopup", "OnClick");
        Engine.Run(1f);

        Assert.Contains("labelTitle: Error, (E04)", Boot.Screen());
    }

    [Fact]
    public void PopupManagerCountsOpenPopupsUntilTheirHideEnds()
    {
        Boot.ToMainMenu();
        PopupManager popups = PopupManager.Instance;
        int before = popups.currentPopups;

        popups.CreatePopup(PribeNex.PopupType.QuitPopup, new QuitPopupData());
        popups.CreatePopup(PribeNex.PopupType.QuitPopup, new QuitPopupData());
        Assert.Equal(before + 2, popups.currentPopups);

        // Cancel starts an animated hide, so the count stays at before + 2 until the hide ends
        // about half a second later.
        Boot.Tap("QuitPopup", "OnCancel");
        Assert.Equal(before + 2, popups.currentPopups);
        Engine.Run(0.5f);
        Assert.Equal(before + 1, popups.currentPopups);
        Assert.Single(Object.FindObjectsOfType<QuitPopup>());
    }
}
