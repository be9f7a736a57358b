// Settings and system (J35-J44): settings, popups, ads, notification, remote settings,
// cross-promotion, balance tool, coming back to the app, debug overlay and sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameSparks.StandIn;
using GoogleMobileAds.Api;
using PribeNex;
using UnityEngine;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts from Boot.ToMainMenu or Boot.Start and uses the private helpers at the end
/// (Settings, FinishTutorial, EndRuns, Key, Click) to open menus, end runs and feed input frame by
/// frame.
/// </summary>
public class SystemTests
{
    // J35
    [Fact]
    public void MuteAndQualityAreSavedAndComeBackAfterAReload()
    {
        Boot.ToMainMenu();
        Settings();
        Assert.Equal("Sound: on", Boot.Label("UI/Panels/Settings/soundBtn/label"));
        Assert.Equal("Quality: High", Boot.Label("UI/Panels/Settings/qualityLabel"));

        // Both changes apply at once: listener volume drops to 0, the screen width becomes 720 and
        // the quality profile's single object is deactivated.
        Boot.Tap("Mute_Text_Button", "OnClick");
        Boot.Tap("UI_Panel_Settings", "OnButtonLowQuality");
        Assert.Equal("Sound: off", Boot.Label("UI/Panels/Settings/soundBtn/label"));
        Assert.Equal("Quality: Low", Boot.Label("UI/Panels/Settings/qualityLabel"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(720, Screen.width);
        Assert.False(Object.FindObjectOfType<QualitySceneProfile>().objects.Single().activeSelf);

        // Twelve seconds after the reload the menu is back, so the settings must come back from
        // what was saved rather than from live objects.
        Boot.Tap("UI_Panel_Settings", "OnButtonReloadGame");
        Engine.Run(12f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Settings();
        Assert.Equal("Sound: off", Boot.Label("UI/Panels/Settings/soundBtn/label"));
        Assert.Equal("Quality: Low", Boot.Label("UI/Panels/Settings/qualityLabel"));
        Assert.Equal(0f, AudioListener.volume);

        // Turning sound on and choosing high quality again restores the width to 1080, leaving the
        // settings as the next test expects them.
        Boot.Tap("Mute_Text_Button", "OnClick");
        Boot.Tap("UI_Panel_Settings", "OnButtonHighQuality");
        Assert.Equal("Sound: on", Boot.Label("UI/Panels/Settings/soundBtn/label"));
        Assert.Equal(1080, Screen.width);
        Boot.NoExceptions();
    }

    [Fact]
    public void ALanguageSwitchChangesTheLabelsAndAnUnknownOneChangesNothing()
    {
        Boot.ToMainMenu();
        Assert.Equal("Play", Boot.Label("UI/Panels/MainMenu/playLabel"));
        // In English the group button has no label; it gains one only after the switch to PL.
        Assert.Null(Boot.Label("UI/Panels/MainMenu/polishGroupBtn/label"));

        Settings();
        Boot.Tap("UI_Panel_Settings", "SetLanguage", "PL");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Equal("Zmieniono język", Boot.Label("Managers/PopupManager/Tooltip(Clone)/label"));
        Assert.Equal("Graj", Boot.Label("UI/Panels/MainMenu/playLabel"));
        Assert.Equal("Ustawienia", Boot.Label("UI/Panels/MainMenu/settingsLabel"));
        Assert.NotNull(Boot.Label("UI/Panels/MainMenu/polishGroupBtn/label"));

        Settings();
        Assert.Equal("Jakość: Wysoka", Boot.Label("UI/Panels/Settings/qualityLabel"));
        // XX is not a known code, so the Polish labels and LanguageCode.PL stay as they were.
        Boot.Tap("UI_Panel_Settings", "SetLanguage", "XX");
        Engine.Run(1f);
        Assert.Equal("Graj", Boot.Label("UI/Panels/MainMenu/playLabel"));
        Assert.Equal(LanguageCode.PL, Language.CurrentLanguage());
    }

    [Fact]
    public void SettingsReplaysTheTutorialAndOpensItsLinks()
    {
        Boot.ToMainMenu();
        // The tutorial is finished first so that its prompt is gone and the replay has something
        // to show again.
        FinishTutorial();
        Assert.DoesNotContain("Swipe left or right to turn", Boot.Screen());

        Settings();
        Boot.Tap("UI_Panel_Settings", "OnBtnReplyTutorial");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Contains("Swipe left or right to turn", Boot.Screen());
        Assert.True(TutorialManager.IS_IN_TUTORIAL);
        // The replay sets both the static flag and the saved IS_IN_TUTORIAL_2 value to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("IS_IN_TUTORIAL_2"));

        Settings();
        foreach (string link in new[] { "OpenPrivacyPolicy", "OpenFacebookPage", "OpenSupportPage", "OpenInstagramPage" })
        {
            Boot.Tap("UI_Panel_Settings", link);
        }
        // A distinct count of four shows that each of the four handlers opened a different URL.
        Assert.Equal(4, Application.OpenedUrls.Distinct().Count());
        Boot.Tap("UI_Panel_Settings", "OnButtonQuit");
        Assert.True(Application.QuitRequested);
        Boot.NoExceptions();
    }

    // The menu's panels: a second button tapped while the first panel opens leaves only its panel;
    // a hidden panel opens again; hiding a panel already hidden ends at once.
    [Fact]
    public void PanelsSwitchToTheLastButtonAndAHiddenPanelOpensAgain()
    {
        Boot.ToMainMenu();
        // Settings is tapped while the shop panel is still opening; only the Settings panel may
        // remain.
        Boot.Tap("UI_Panel_MainMenu", "OnButtonShop");
        Settings();
        Assert.Contains("panel: Settings", Boot.Screen());
        Assert.DoesNotContain("UI/Panels/Shop/", Boot.Screen());

        UI_GamePlayManager ui = Object.FindObjectOfType<UI_GamePlayManager>();
        ui.HideCurrentPanel();
        Engine.Run(1f);
        ui.SwitchPanel(UIGamePlayPanel.Settings);
        Engine.Run(1f);
        Assert.Equal("Sound: on", Boot.Label("UI/Panels/Settings/soundBtn/label"));

        UI_Panel_Shop shop = ui.GetPanel<UI_Panel_Shop>(UIGamePlayPanel.Shop);
        shop.Hide();
        // The shop is already hidden, so Hide ends at once and leaves no transition running.
        Assert.False(shop.isInTransition);
        Boot.NoExceptions();
    }

    // J36
    [Fact]
    public void EscapeOnTheMenuAsksToQuitOnceTheTutorialIsDone()
    {
        Boot.ToMainMenu();
        // Before the tutorial is done, Escape opens nothing and the popup list stays empty.
        Key("Escape");
        Assert.Contains("popups: \n", Boot.Screen());

        FinishTutorial();
        Key("Escape");
        Assert.Contains("popups: QuitPopup", Boot.Screen());
        // A second Escape closes the quit popup without quitting.
        Key("Escape");
        Engine.Run(1f);
        Assert.Contains("popups: \n", Boot.Screen());
        Assert.False(Application.QuitRequested);

        Key("Escape");
        Boot.Tap("QuitPopup", "OnQuit");
        Engine.Run(1f);
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void RateUsComesAfterEnoughRunsAndNeverAgainOnceRated()
    {
        Boot.ToMainMenu();
        // The 26th end of a run (the boot counts as one) shows an interstitial instead.
        EndRuns(25);
        Assert.DoesNotContain("RateUs", Boot.Screen());
        EndRuns(1);
        // One more end of a run, the 27th counting the boot, brings the RateUs popup.
        Assert.Contains("popups: RateUs", Boot.Screen());

        Boot.Tap("RateUsPopup", "OnButtonLater");
        Engine.Run(1f);
        // Later resets rateUsCounter to 0, so the popup needs another 26 ends before it shows
        // again.
        Assert.Equal(0, PlayerPrefs.GetInt("rateUsCounter"));
        EndRuns(26);
        Assert.Contains("popups: RateUs", Boot.Screen());

        // Rating opens a store page once; after that, 30 more ends do not show the popup.
        Boot.Tap("RateUsPopup", "OnButtonRate");
        Engine.Run(1f);
        Assert.StartsWith("https://play.google.com/", Application.OpenedUrls.Single());
        EndRuns(30);
        Assert.DoesNotContain("RateUs", Boot.Screen());
    }

    [Fact]
    public void MoreGamesListsThisPlatformsGamesAndOpensTheirStorePages()
    {
        Boot.ToMainMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonMoreGames");
        Engine.Run(1f);
        UI_MoreGamesButton[] buttons = Object.FindObjectsOfType<UI_MoreGamesButton>();
        // The sprite names are sorted so the check does not depend on the order FindObjectsOfType
        // returns.
        Assert.Equal(new[] { "blockbuilder_banner", "skyhopper_banner", "wordfarm_banner" },
            buttons.Select(b => b.bannerImage.sprite.name).OrderBy(n => n));

        Boot.Tap("UI_MoreGamesButton", "OnClick");
        // The tapped button must open a store details page for one of the listed games.
        Assert.StartsWith("https://play.example/store/apps/details?id=com.example.", Application.OpenedUrls.Single());
        // Escape closes the More Games popup, and after one second the popup list is empty.
        Key("Escape");
        Engine.Run(1f);
        Assert.Contains("popups: \n", Boot.Screen());
    }

    [Fact]
    public void TheFacebookGroupOpensOnlyInPolish()
    {
        Boot.ToMainMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPolishGroup");
        Engine.Run(1f);
        // In English the open button opens no URL and the popup still closes.
        Boot.Tap("FacebookGroupPopup", "OnButtonOpenUrl");
        Engine.Run(1f);
        Assert.Empty(Application.OpenedUrls);
        Assert.Contains("popups: \n", Boot.Screen());

        Settings();
        Boot.Tap("UI_Panel_Settings", "SetLanguage", "PL");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPolishGroup");
        Engine.Run(1f);
        Boot.Tap("FacebookGroupPopup", "OnButtonOpenUrl");
        Assert.Single(Application.OpenedUrls);
    }

    [Fact]
    public void TheChangeLogShowsItsPagesOncePerVersion()
    {
        Boot.Start();
        Engine.Run(6f);
        Player.Commands.Type("Tester");
        Boot.Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        // Right after the name is accepted, the second line of Screen() must name ChangeLog.
        Assert.Contains("ChangeLog", Boot.Screen().Split('\n')[1]);
        Assert.Equal("New skins in the shop!", Boot.Label("Managers/PopupManager/ChangeLogPopup(Clone)/label"));
        ChangeLogPopup popup = Object.FindObjectOfType<ChangeLogPopup>();
        // The change log has two pages: the first shows the next button and the second shows the
        // close button.
        Assert.True(popup.nextBtn.activeSelf);
        Boot.Tap("ChangeLogPopup", "NextStep");
        Assert.Equal("Weekly challenges with prizes!", Boot.Label("Managers/PopupManager/ChangeLogPopup(Clone)/label"));
        Assert.True(popup.closeBtn.activeSelf);
        Boot.Tap("ChangeLogPopup", "Close");
        Engine.Run(1f);
        Assert.DoesNotContain("ChangeLog", Boot.Screen());

        // After a reload with the same version, the change log must not appear again.
        Fasade.Instance.gamePlayManager.ReloadGame();
        Engine.Run(12f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.DoesNotContain("ChangeLog", Boot.Screen());
    }

    // J37
    [Fact]
    public void TheBannerHidesDuringARunAndComesBackAfter()
    {
        Boot.ToMainMenu();
        BannerView banner = AdsStandIn.Banners.Single();
        Assert.True(banner.Visible);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(2f);
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.False(banner.Visible);

        // Returning to the menu shows the same banner object again, so no second banner is made.
        Boot.Tap("GamePlayManager", "LoadMainScreen");
        Engine.Run(2f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.True(banner.Visible);
    }

    [Fact]
    public void AnInterstitialFollowsEveryOtherRunAfterTheFirstFew()
    {
        Boot.ToMainMenu();
        // Four ends after the boot, five counting it, show no interstitial; the next end shows
        // one, which closes and leaves the volume back at 1.
        EndRuns(4);
        Assert.DoesNotContain(AdsStandIn.Shown, s => s.StartsWith("Interstitial"));
        EndRuns(1);
        Assert.Contains(AdsStandIn.Shown, s => s.StartsWith("Interstitial") && s.EndsWith("closed"));
        Assert.Equal(1f, AudioListener.volume);
        // Ends alternate: the sixth adds no interstitial, so the shown count stays at one, and the
        // seventh makes it two.
        EndRuns(1);
        Assert.Single(AdsStandIn.Shown, s => s.StartsWith("Interstitial") && s.EndsWith("shown"));
        EndRuns(1);
        Assert.Equal(2, AdsStandIn.Shown.Count(s => s.StartsWith("Interstitial") && s.EndsWith("shown")));
    }

    [Fact]
    public void ARewardedVideoFromTheMenuGivesTheDiamondBonus()
    {
        Boot.ToMainMenu();
        // The token count is saved first so the reward can be checked as an increase.
        long tokens = GsServer.State.player.tokens;
        Boot.Tap("UI_Panel_MainMenu", "OnButtonShowRewardedVideo");
        Engine.Run(1f);
        Assert.Equal("Free diamonds", Boot.Label("Managers/PopupManager/SimplePopupPopup(Clone)/titleLabel"));
        // Declining the offer popup must not start a rewarded video.
        Boot.Tap("SimplePopup", "OnButtonNegative");
        Engine.Run(1f);
        Assert.DoesNotContain(AdsStandIn.Shown, s => s.StartsWith("Rewarded"));

        Boot.Tap("UI_Panel_MainMenu", "OnButtonShowRewardedVideo");
        Engine.Run(1f);
        Boot.Tap("SimplePopup", "OnButtonPositive");
        Engine.Run(2f);
        // Accepting plays the video to its close, raises the tokens, sets the claimed flag and the
        // cooldown, and leaves no WaitingPopup object behind.
        Assert.Contains(AdsStandIn.Shown, s => s.StartsWith("Rewarded") && s.EndsWith("closed"));
        Assert.True(GsServer.State.player.tokens > tokens);
        Assert.True(GameData.Instance.hasClaimedVideoGemBonus);
        Assert.True(Cooldown.Instance.getFreeGemsOrBoxCooldown);
        Assert.DoesNotContain("WaitingPopup", string.Join(",", Object.FindObjectsOfType<Transform>().Select(t => t.name)));
    }

    // J38: nothing in the game schedules a notification; this is what a caller gets.
    [Fact]
    public void TheNotificationManagerKeepsOnlyTheLatestNotification()
    {
        Boot.ToMainMenu();
        // The 24-hour call replaces the 8-hour one, so Pending holds a single entry; 24 hours
        // formats as TimeSpan's 1.00:00:00.
        NotificationManager.SetLocalNotiffication(TimeSpan.FromHours(8), "Come back", "Your bonus waits");
        NotificationManager.SetLocalNotiffication(TimeSpan.FromHours(24), "Daily word", "A new word is here");
        string pending = Assets.SimpleAndroidNotifications.NotificationManager.Pending.Single();
        Assert.Contains("1.00:00:00", pending);
        Assert.Contains("Daily word", pending);
        NotificationManager.CancelAllLocalNotiffications();
        Assert.Empty(Assets.SimpleAndroidNotifications.NotificationManager.Pending);
    }

    // J39
    [Fact]
    public void RemoteDataStartsFromItsDefaultsAndTakesFetchedRemoteValues()
    {
        Boot.ToMainMenu();
        Settings();
        // Before any fetch, the label and MAX_VDO_REVIVES show their defaults, DF-01 and 3.
        Assert.Equal("DF-01", Boot.Label("UI/Panels/Settings/remoteSettingsIDLabel"));
        Assert.Equal(3, RemoteData.MAX_VDO_REVIVES);

        // A key the service doesn't send keeps its default.
        RemoteSettings.StandInFetch(new Dictionary<string, string> { { "REMOTE_SETTINGS_ID", "RS-07" }, { "MAX_VDO_REVIVES", "1" } });
        // Settings is closed and reopened so the ID label is read again after the fetch.
        Boot.Tap("UI_Panel_Settings", "OnButtonBack");
        Engine.Run(1f);
        Settings();
        Assert.Equal("RS-07", Boot.Label("UI/Panels/Settings/remoteSettingsIDLabel"));
        Assert.Equal(1, RemoteData.MAX_VDO_REVIVES);
        // RATE_US_POPUP_RUN_COUNT was not in the fetched set, so it keeps its default of 25.
        Assert.Equal(25, RemoteData.RATE_US_POPUP_RUN_COUNT);
    }

    // J40
    [Fact]
    public void TheMenuPlaysTheNextPromoVideoAndATapOpensItsStore()
    {
        Boot.ToMainMenu();
        VideoPlayer video = Object.FindObjectOfType<VideoPlayer>();
        // The menu's first showing plays one already.
        Assert.True(video.isPlaying);
        Assert.Equal("skyhopper_promo", video.clip.name);
        // Each return to the menu through Settings and Back plays the next clip, first wordfarm
        // and then skyhopper again, so the order wraps after two clips.
        Assert.Equal(new[] { "wordfarm_promo", "skyhopper_promo" }, Enumerable.Range(0, 2).Select(i =>
        {
            Settings();
            Boot.Tap("UI_Panel_Settings", "OnButtonBack");
            Engine.Run(1f);
            Assert.True(video.isPlaying);
            Assert.Equal(1f, video.GetComponent<CanvasGroup>().alpha);
            return video.clip.name;
        }));
        // After the loop skyhopper is playing, so the tap opens that game's store page.
        Boot.Tap("VideoAdPlayer", "OnAdClick");
        Assert.EndsWith("com.example.skyhopper", Application.OpenedUrls.Single());
    }

    // J41: the simulation is for a player past the tutorial, whose first step would stop the run.
    [Fact]
    public void TheBalanceSimulationPlaysItsRunsAndLogsTheAverages()
    {
        Boot.ToMainMenu();
        FinishTutorial();
        // The menu shows no start button, so the test calls the Balancer handler directly.
        Assert.Null(Boot.Label("UI/Panels/MainMenu/startSimulationBtn/label"));
        StringWriter log = new StringWriter();
        // Console output is captured for the log checks; the finally restores it and clears the
        // static Balancer.SIMULATOR so later tests do not start in simulator mode.
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Boot.Tap("Balancer", "StartSimulation");
            Engine.Run(20f);
            // Twenty seconds in, the simulated run shows the x3 multiplier and a nonzero coin
            // count.
            Assert.Equal("x3", Boot.Label("UI/Panels/InGame/scoreMultpilerLabel"));
            Assert.NotEqual("0", Boot.Label("UI/Panels/InGame/coinsLabel"));
            // Fifty more seconds let both simulated runs end and return to the menu.
            Engine.Run(50f);
        }
        finally
        {
            Console.SetOut(console);
            Balancer.SIMULATOR = false;
        }
        Assert.Contains("panel: MainMenu", Boot.Screen());
        string[] lines = log.ToString().Split('\n');
        // Two hidden-banner lines, one for each simulated run.
        Assert.Equal(2, lines.Count(l => l.StartsWith("[Ads] Banner") && l.EndsWith("hidden")));
        Assert.Contains("T: 0.5 SM: 3", log.ToString());
        // Each total and its average over the two runs: "Lolipops: 1 Avg: 0.5".
        foreach (string line in lines.Where(l => l.Contains(" Avg: ")))
        {
            string[] words = line.Split(' ');
            // The third word from the end is the total and the last word is the average; for two
            // runs, a total of 1 gives an average of 0.5.
            Assert.Equal(float.Parse(words[words.Length - 3]) / 2f, float.Parse(words[words.Length - 1]));
        }
        Assert.Contains(lines, l => l.Contains("Avg Score: "));
    }

    // J42: the long branch compares DateTime.Now with the pause time and needs 30 real minutes.
    // Leaving during a run pauses it.
    [Fact]
    public void AShortTripAwayKeepsTheGameAsItWasAndPausesARun()
    {
        // A 2-second absence is far below the 30-minute branch, so GameData stays the same live
        // instance.
        Boot.ToMainMenu(tutorialDone: true);
        GameData data = GameData.Instance;
        Player.Commands.Execute("leave");
        Engine.Run(2f);
        Player.Commands.Execute("return");
        Engine.Run(2f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Same(data, GameData.Instance);
        Assert.True(data);

        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(2f);
        Player.Commands.Execute("leave");
        // Leaving and returning with no time between them during a run is enough to bring up the
        // Pause panel.
        Player.Commands.Execute("return");
        Engine.Run(1f);
        Assert.Contains("panel: Pause", Boot.Screen());
    }

    // J43
    [Fact]
    public void TheDebugOverlayTogglesTheCanvasAndStartsARun()
    {
        Boot.ToMainMenu();
        Canvas canvas = GameObject.Find("UI").GetComponent<Canvas>();
        // A click at the top center does nothing, a click in the top-left corner toggles the
        // canvas, and one in the top-right corner starts a run.
        Click(Screen.width / 2, 10);
        Assert.True(canvas.enabled);
        Click(10, 10);
        Assert.False(canvas.enabled);
        // With the canvas off, Label returns null for the menu's play label.
        Assert.Null(Boot.Label("UI/Panels/MainMenu/playLabel"));
        Click(10, 10);
        Assert.True(canvas.enabled);
        Assert.Equal("Play", Boot.Label("UI/Panels/MainMenu/playLabel"));

        Click(Screen.width - 10, 10);
        Engine.Run(2f);
        Assert.Contains("panel: InGame", Boot.Screen());
    }

    // J44
    [Fact]
    public void SoundsPlayStopAndFadeByType()
    {
        Boot.ToMainMenu();
        SoundManager sound = SoundManager.Instance;
        AudioSource menuMusic = sound.mainMusicClips.Single(m => m.type == Sfx_MainMusic.Menu).source;
        AudioSource gameMusic = sound.mainMusicClips.Single(m => m.type == Sfx_MainMusic.GameMusic).source;
        Assert.True(menuMusic.isPlaying);
        // Menu music starts at a volume of 0.5, the level each music source plays at here.
        Assert.Equal(0.5f, menuMusic.volume);

        sound.PlayMainMusic(Sfx_MainMusic.GameMusic);
        // Switching fades the menu music: 0.75 s in it lies between 0.2 and 0.3, about halfway
        // down from 0.5, and one second later it has stopped.
        Engine.Run(0.75f);
        Assert.InRange(menuMusic.volume, 0.2f, 0.3f);
        Engine.Run(1f);
        Assert.False(menuMusic.isPlaying);
        Assert.Equal(0.5f, gameMusic.volume);

        sound.PlaySingleSfx(Sfx_Single.Tap);
        AudioSource tap = sound.sfxSinleSounds.Single(s => s.sfxType == Sfx_Single.Tap).GetComponent<AudioSource>();
        Assert.True(tap.isPlaying);
        // PauseSingleFx stops the tap sound that PlaySingleSfx started.
        sound.PauseSingleFx(Sfx_Single.Tap);
        Assert.False(tap.isPlaying);

        SfxSeqence horn = sound.sfxSeqences.Single();
        // Calls 0.1 s apart step through the clips: 0, 1, 2, then back to 0 after three clips.
        Assert.Equal(new[] { "carHorn_0", "carHorn_1", "carHorn_2", "carHorn_0" }, Enumerable.Range(0, 4).Select(i =>
        {
            sound.PlaySfxSeqence(Sfx_Sequence.carHorn, 1f);
            Engine.Run(0.1f);
            return horn.audioSource.clip.name;
        }));
        // After a 1.5-second gap with no calls, the sequence starts again at carHorn_0.
        Engine.Run(1.5f);
        sound.PlaySfxSeqence(Sfx_Sequence.carHorn, 1f);
        Engine.Run(0.1f);
        Assert.Equal("carHorn_0", horn.audioSource.clip.name);

        sound.PlayRandomSfx(Sfx_Random.PopupShowHide);
        Assert.StartsWith("PopupShowHide_", sound.sfxRandomSounds.Single(r => r.sfxRandomType == Sfx_Random.PopupShowHide).audioSource.clip.name);

        // MuteTemporary silences the listener without counting as a mute, and UnMuteTemporary
        // restores a volume of 1.
        SoundManager.MuteTemporary();
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(SoundManager.IsMuted());
        SoundManager.UnMuteTemporary();
        Assert.Equal(1f, AudioListener.volume);
        sound.SetMasterVolume(0f);
        // SetMasterVolume fades from 1: between 0.4 and 0.6 at 0.35 s, and 0 by 0.85 s.
        Engine.Run(0.35f);
        Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
        Engine.Run(0.5f);
        Assert.Equal(0f, AudioListener.volume);
        Boot.NoExceptions();
    }

    [Fact]
    public void TheTownAmbiencePlaysInARunAndComesBackAfterARevive()
    {
        Boot.ToMainMenu();
        AudioSource town = SoundManager.Instance.sfxAmbients.Single(a => a.type == Sfx_Ambient.Town).source;
        Assert.True(town.isPlaying);
        GamePlayManager game = Fasade.Instance.gamePlayManager;
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(3f);
        Assert.True(town.isPlaying);

        // Killing the player stops the ambience within 2.5 s; Revive starts it again at a volume
        // of 0.5.
        game.OnPlayerKilled(0);
        Engine.Run(2.5f);
        Assert.False(town.isPlaying);
        game.Revive();
        Engine.Run(2.5f);
        Assert.True(town.isPlaying);
        Assert.Equal(0.5f, town.volume);
    }

    /// <summary>
    /// Opens Settings from the main menu and waits one second for the panel to show before callers
    /// read its labels.
    /// </summary>
    private static void Settings()
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonSettings");
        Engine.Run(1f);
    }

    // What the tutorial's last trigger does at the end of the first run.
    private static void FinishTutorial()
    {
        Boot.Tap("TutorialManager", "ActivateTutorialStep", "FinishTutorial");
        Engine.Run(3f);
    }

    // The run ends and the game goes back to the menu, as the result screen's Continue does.
    private static void EndRuns(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Waiting one second each time lets the menu open before the next tap, so each pass
            // counts as one end of a run.
            Boot.Tap("GamePlayManager", "LoadMainScreen");
            Engine.Run(1f);
        }
    }

    /// <summary>
    /// Feeds one key and steps a single frame so the game reads the key before the caller asserts.
    /// </summary>
    private static void Key(string name)
    {
        Input.FeedKey(name);
        Engine.Step();
    }

    /// <summary>
    /// Feeds a click at screen coordinates and steps one frame so the overlay handles it before the
    /// caller asserts.
    /// </summary>
    private static void Click(float x, float y)
    {
        Input.FeedClick(x, y);
        Engine.Step();
    }
}
