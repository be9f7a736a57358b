// The run (J5-J12): start, swipe, track, coins, obstacles, revive, result and pause, played from
// the main menu of a returning player (tutorial done) through the scene's buttons and swipes.
using System;
using System.Linq;
using GameSparks.StandIn;
using GoogleMobileAds.Api;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from a returning player's main menu and often fixes the track's rolls with
/// Boot.Balance. With 100,0,0,0 every block is coins; with 0,100,0,0 the player dies on the track.
/// The tests then play through taps, swipes and simulated time and check positions, scene objects
/// and labels.
/// </summary>
public class RunTests
{
    /// <summary>
    /// This is read afresh on each use, so it follows the player object through resets to the
    /// origin.
    /// </summary>
    private static Transform PlayerT => GameScene.PlayerObject.transform;

    /// <summary>
    /// Searches the scene on each access. Its used list holds the placed blocks oldest first.
    /// </summary>
    private static InteractiveManager Interactive => UnityEngine.Object.FindObjectOfType<InteractiveManager>();

    // A returning player (the tutorial done) at the main menu.
    private static void ToMenu(Action<PlayerState> account = null) => Boot.ToMainMenu(s => account?.Invoke(s.player), true);


    /// <summary>
    /// With the default of 0 seconds, only the tap is made, and callers then wait with RunUntil.
    /// </summary>
    private static void Play(float seconds = 0f)
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(seconds);
    }

    private static string InGame(string label) => Boot.Label("UI/Panels/InGame/" + label);

    private static string Revive(string label) => Boot.Label("Managers/PopupManager/RevivePopup(Clone)/" + label);

    /// <summary>
    /// Waits for the revive popup, then half a second more before its labels are read.
    /// </summary>
    private static void DieAndSeeRevive()
    {
        Assert.True(Boot.RunUntil(() => Boot.Screen().Contains("popups: Revive")), "no death");
        Engine.Run(0.5f);
    }

    [Fact]
    public void PlayStartsTheRunScoringEveryTwoUnitsAndUnlocksInputAtTheStartLine()
    {
        ToMenu();
        // Half a second in, the pair has not reached the start line, so a swipe leaves the rotator
        // at 0 degrees.
        Play(0.5f);
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.Equal("x1", InGame("scoreMultpilerLabel"));
        string levelLeft = InGame("distanceLevtLabel");

        Commands.Swipe("right");
        Engine.Run(0.3f);
        Assert.Equal(0f, PlayerT.Find("RotatorMount/Rotator").eulerAngles.y, 2);

        Engine.Run(1f);
        float z = PlayerT.position.z;
        Assert.True(z > 12f);
        Assert.NotEqual(levelLeft, InGame("distanceLevtLabel"));
        // Score is one point per two units past the first. For example, z = 13.4 gives (13 - 1) /
        // 2 = 6, and either 6 or 7 is accepted.
        Assert.InRange(int.Parse(InGame("scoreLabel")), ((int)z - 1) / 2, ((int)z - 1) / 2 + 1);
        Commands.Swipe("right");
        Engine.Run(1f);
        // Past the start line, the same swipe turns the pair 45 degrees.
        Assert.Equal(45f, PlayerT.Find("RotatorMount/Rotator").eulerAngles.y, 1);
        Boot.NoExceptions();
    }

    // The pair turns about its own middle, 45 degrees a swipe: side by side, diagonal, one behind the
    // other, diagonal, side by side swapped; over the track's lanes at every index, where obstacles
    // meet it.
    [Fact]
    public void SwipesTurnThePairAboutItsMiddleWithTheLineHelper()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play(1.5f);
        Transform b = PlayerT.Find("RotatorMount/Rotator/Slot0/B"), a = PlayerT.Find("RotatorMount/Rotator/Slot1/A");
        Animator lineHelper = GameScene.Fx.GetComponent<FxController>().lineHelper;
        // At the start the characters stand 5 units either side of the middle. One swipe puts them
        // on the diagonal at about ±3.5 (5 x cos 45°), a second puts one behind the other at x 0
        // with B behind, and two more swap them to -5 and 5. The line helper's position parameter
        // follows as 2, 3, 1.
        Assert.Equal(5f, b.position.x, 1);
        Assert.Equal(-5f, a.position.x, 1);

        Commands.Swipe("right");
        Engine.Run(1f);
        Assert.Equal(3.5f, b.position.x, 1);
        Assert.Equal(-3.5f, a.position.x, 1);
        Assert.Equal(2, lineHelper.GetInteger("position"));

        Commands.Swipe("right");
        Engine.Run(1f);
        Assert.Equal(0f, b.position.x, 1);
        Assert.Equal(0f, a.position.x, 1);
        Assert.True(b.position.z < a.position.z);
        Assert.Equal(3, lineHelper.GetInteger("position"));

        Commands.Swipe("right");
        Commands.Swipe("right");
        Engine.Run(1f);
        Assert.Equal(-5f, b.position.x, 1);
        Assert.Equal(5f, a.position.x, 1);
        Assert.Equal(1, lineHelper.GetInteger("position"));
        // The obstacle track then ends the run.
        Assert.True(Boot.RunUntil(() => Boot.Screen().Contains("popups: Revive")), "no death");
        Boot.NoExceptions();
    }

    [Fact]
    public void TheTrackPlacesRolledBlocksAheadKeepsFourAndRecyclesTheOldest()
    {
        ToMenu();
        Boot.Balance(100, 0, 0, 0);
        Play(7f);
        InteractiveBlock[] placed = Interactive.used.ToArray();
        // After 7 s, four coin blocks sit 25 apart from z 90, all centred on x 0. Near accepts
        // each z within 1.
        Assert.Equal(4, placed.Length);
        Assert.All(placed, b => Assert.Equal(InteractiveBlockType.Coins, b.type));
        Assert.Equal(new[] { 90f, 115f, 140f, 165f }, placed.Select(b => b.transform.position.z), new Near(1f));
        Assert.All(placed, b => Assert.Equal(0f, b.transform.position.x));

        // The fifth block sends the oldest back to its pool (hidden, beside the track), from which
        // the roll may take it again at once for the new spot.
        Assert.True(Boot.RunUntil(() => Interactive.used[0] != placed[0], 5f));
        // The used list shifts by one: the three newer blocks move up, and the new block goes at
        // 190, the next spot 25 on.
        Assert.Equal(new[] { placed[1], placed[2], placed[3] }, Interactive.used.Take(3));
        Assert.Equal(4, Interactive.used.Count);
        Assert.Equal(190f, Interactive.used[3].transform.position.z, 1f);
        // The old block is either the new one at 190, reused from the pool, or it sits at x 100 or
        // more with no active Coin. GetComponentInChildren skips inactive objects, so it returns
        // null there.
        Assert.True(Interactive.used[3] == placed[0] || placed[0].transform.position.x >= 100f && !placed[0].GetComponentInChildren<Coin>());
        Boot.NoExceptions();
    }

    [Fact]
    public void ProgressionRaisesSpeedSpacingAndTheBalanceSet()
    {
        ToMenu();
        Boot.Balance(100, 0, 0, 0);
        Play(2f);
        // The Start balance moves the player 12 to 12.5 units a second.
        Assert.Equal("Start", Interactive.currentBalance.name);
        float z = PlayerT.position.z;
        Engine.Run(1f);
        Assert.InRange(PlayerT.position.z - z, 12f, 12.5f);

        // A designer's later start on the ramp: 75 of the 210-250 s session is at least 30%.
        UnityEngine.Object.FindObjectOfType<ProgressionManager>().overridedStartTime = 75;
        // Leaving to the menu makes the next Play begin at the 75-second start.
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(0.5f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);
        Play(1.2f);
        // From 75 s the Warm balance applies: the player moves 17 to 19 units a second, and blocks
        // land about 28 apart.
        Assert.Equal("Warm", Interactive.currentBalance.name);
        z = PlayerT.position.z;
        Engine.Run(1f);
        Assert.InRange(PlayerT.position.z - z, 17f, 19f);
        Engine.Run(8f);
        float[] spots = Interactive.used.Select(b => b.transform.position.z).ToArray();
        Assert.InRange(spots[spots.Length - 1] - spots[spots.Length - 2], 28f, 29f);
        Boot.NoExceptions();
    }

    [Fact]
    public void TouchingCoinsAddsThemToTheRunAndTheCoinsMission()
    {
        ToMenu();
        Boot.Balance(100, 0, 0, 0);
        Play();
        Assert.True(Boot.RunUntil(() => InGame("coinsLabel") != "0"));
        Engine.Run(1f);
        int coins = int.Parse(InGame("coinsLabel"));
        Assert.Equal(coins, MissionManager.Instance.GetCurrentMissionStatus().amounts[0]);
        // Coins counted in the run equal the coins mission count. Score must exceed the distance
        // score plus the coins, less 2 for rounding.
        Assert.True(int.Parse(InGame("scoreLabel")) > (int)PlayerT.position.z / 2 + coins - 2);
        Boot.NoExceptions();
    }

    [Fact]
    public void PermanentDoubleCoinsAndTheMagnetEachDoubleACoinAndTheMagnetPullsCoinsIn()
    {
        ToMenu(p => p.goods["item_double_coins"] = 1);
        Boot.Balance(100, 0, 0, 0);
        Play();
        // A line of eight coins in a lane neither character runs in (x 0 or 3.54 or -3.54): the magnet
        // pulls every one of them in, each worth 2 x 2.
        Func<InteractiveBlock, bool> offLane = b => Math.Abs(b.GetComponentInChildren<InteractivePlaceHolder>().transform.localPosition.x) < 4f;
        Assert.True(Boot.RunUntil(() => Interactive.used.Any(offLane)));
        InteractiveBlock block = Interactive.used.First(offLane);
        Coin[] line = block.GetComponentsInChildren<Coin>();
        // The magnet is switched on 10 units before the block and checked 16 units past it. All
        // eight coins must be gone, and the count must have risen by at least 8 x 4 = 32, in steps
        // of 4.
        Boot.RunUntil(() => PlayerT.position.z > block.transform.position.z - 10f);
        int before = int.Parse(InGame("coinsLabel"));
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Magnet);
        Boot.RunUntil(() => PlayerT.position.z > block.transform.position.z + 16f);
        Assert.Equal(8, line.Length);
        Assert.All(line, c => Assert.False(c.gameObject.activeSelf));
        int coins = int.Parse(InGame("coinsLabel"));
        Assert.True(coins >= before + 32);
        Assert.Equal(0, (coins - before) % 4);
        Boot.NoExceptions();
    }

    [Fact]
    public void AnObstacleKillsAndTheRevivePopupOpensAfterTheKillAnimation()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play();
        // Panel Empty marks the death. For the next second the player does not move and a
        // KilledTarget animator plays, with no popup yet.
        Assert.True(Boot.RunUntil(() => Boot.Screen().Contains("panel: Empty")));
        float z = PlayerT.position.z;
        PlayerAnimationController animation = GameScene.PlayerObject.GetComponent<PlayerAnimationController>();
        Engine.Run(1f);
        Assert.Equal(z, PlayerT.position.z);
        Assert.Contains(animation.animators, a => a.transform.parent.name.StartsWith("KilledTarget"));
        Assert.DoesNotContain("Revive", Boot.Screen());

        Engine.Run(0.6f);
        // The popup opens within 1.6 s of the death and offers a revive for 1 token of the
        // account's 50.
        Assert.Contains("popups: Revive", Boot.Screen());
        Assert.Equal("1", Revive("revivePriceLabel"));
        Assert.Equal("50", Revive("gemsLabel"));
        Boot.NoExceptions();
    }

    [Fact]
    public void AShieldAbsorbsOneHitAndASpeedBoostDestroysObstacles()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play(1.5f);
        // The shield stays active until a hit uses it up, which happens within 19 s on this track.
        // The run goes on, and one energy drink is left on the server.
        Boot.Tap("ShieldController", "OnButtonUseShield");
        Assert.True(ShieldController.Instance.isActivated);
        Assert.True(Boot.RunUntil(() => !ShieldController.Instance.isActivated, 19f));
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.Equal(1, GsServer.State.player.goods["_ENERGY_DRINK"]);

        // The next obstacle in a character's lane (x 5 or -5) goes as the boosted player reaches it.
        Obstacle next = null;
        // Picks the nearest obstacle at least 5 units ahead in a character's lane, where |x| >
        // 4.9.
        Assert.True(Boot.RunUntil(() => (next = Interactive.used.SelectMany(b => b.GetComponentsInChildren<Obstacle>())
            .Where(o => Math.Abs(o.transform.position.x) > 4.9f && o.transform.position.z > PlayerT.position.z + 5f)
            .OrderBy(o => o.transform.position.z).FirstOrDefault()) != null));
        // With the speed boost, the player gets 2 units past that obstacle and the run is still in
        // game. The obstacle is inactive, and a PulledObject is in use.
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.SpeedBoost);
        Assert.True(Boot.RunUntil(() => PlayerT.position.z > next.transform.position.z + 2f, 5f));
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<PulledObject>(), p => !p.isReady);
        Assert.False(next.gameObject.activeSelf);
        Boot.NoExceptions();
    }

    [Fact]
    public void ReviveByTokensCostsTheServerTokensAndDoublesThePrice()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play();
        DieAndSeeRevive();
        Boot.Tap("RevivePopup", "OnBtnRevive");
        Engine.Run(0.5f);
        // The revive takes one token on the server (50 to 49) and the run moves on. The next
        // revive costs 2, twice the first.
        Assert.Equal(49, GsServer.State.player.tokens);
        Assert.Contains("panel: InGame", Boot.Screen());
        float z = PlayerT.position.z;
        Engine.Run(0.5f);
        Assert.True(PlayerT.position.z > z);

        DieAndSeeRevive();
        Assert.Equal("2", Revive("revivePriceLabel"));
        Assert.Equal("49", Revive("gemsLabel"));
        Boot.NoExceptions();
    }

    [Fact]
    public void ReviveByVideoIsOfferedThreeTimesARun()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play();
        // Each of three deaths offers a video revive and counts one shown rewarded video. The
        // fourth death hides the button, and no tokens were spent.
        for (int i = 0; i < 3; i++)
        {
            DieAndSeeRevive();
            Assert.True(UnityEngine.Object.FindObjectOfType<RevivePopup>().adsReviveBtn.activeSelf);
            Boot.Tap("RevivePopup", "OnButtonWatchAdToRevive");
            Engine.Run(1f);
            Assert.Contains("panel: InGame", Boot.Screen());
        }
        Assert.Equal(3, AdsStandIn.Shown.Count(s => s.StartsWith("Rewarded video") && s.EndsWith(" shown")));
        DieAndSeeRevive();
        Assert.False(UnityEngine.Object.FindObjectOfType<RevivePopup>().adsReviveBtn.activeSelf);
        Assert.Equal(50, GsServer.State.player.tokens);
        Boot.NoExceptions();
    }

    [Fact]
    public void WithoutEnoughTokensReviveGivesATooltipAndTheBarRunsOut()
    {
        ToMenu(p => p.tokens = 0);
        Boot.Balance(0, 100, 0, 0);
        Play();
        DieAndSeeRevive();
        // With 0 tokens the revive is refused with a tooltip, and the popup stays until its bar
        // runs out. The result screen follows within 5 s.
        Boot.Tap("RevivePopup", "OnBtnRevive");
        Assert.Contains("Tooltip(Clone)/label: ", Boot.Screen());
        Assert.Contains("popups: Revive", Boot.Screen());
        Engine.Run(5f);
        Assert.Contains("panel: ResultScreen", Boot.Screen());
        Boot.NoExceptions();
    }

    [Fact]
    public void DecliningReviveOpensTheRunsMysteryBoxesThenTheResult()
    {
        ToMenu();
        Boot.Balance(0, 100, 0, 0);
        Play(1f);
        // A box collected during the run is opened on the way out, before the result screen
        // appears.
        Fasade.Instance.sesionStats.OnMysteryBoxCollected();
        DieAndSeeRevive();
        Boot.Tap("RevivePopup", "OnBtnCancelRevive");
        Engine.Run(3.5f);
        Assert.Contains("popups: MysteryBox", Boot.Screen());
        Assert.DoesNotContain("ResultScreen", Boot.Screen());
        Boot.Tap("MysteryBoxPopup", "OnButtonOpenReward");
        Engine.Run(1.1f);
        Boot.Tap("MysteryBoxPopup", "OnButtonClose");
        Engine.Run(1f);
        Assert.Contains("panel: ResultScreen", Boot.Screen());
        Boot.NoExceptions();
    }

    [Fact]
    public void TheResultCountsUpWithTheSkinBonusTheServerCreditsTheCoinsAndContinueOffersFacebook()
    {
        // A returning player who owns the +10% coins skin and wears it.
        ToMenu(p =>
        {
            // The skin is owned on the server and worn in slot 0 through PlayerPrefs.
            p.goods["_BUDDY_03"] = 1;
            PlayerPrefs.SetString("SKIN_SLOT_0", "_BUDDY_03");
        });
        Boot.Balance(100, 0, 0, 0);
        Play();
        UI_Panel_InGame inGame = GameScene.Canvas.GetComponentInChildren<UI_Panel_InGame>(true);
        Assert.True(Boot.RunUntil(() => int.Parse(inGame.coinsLabel.text) >= 10, 60f));
        Boot.Balance(0, 100, 0, 0);
        DieAndSeeRevive();
        // The bonus is a tenth of the run's coins, rounded down. For example, 37 coins give +3,
        // and the server ends with 5000 + 37 + 3 = 5040.
        int coins = int.Parse(inGame.coinsLabel.text), bonus = coins / 10;
        Boot.Tap("RevivePopup", "OnBtnCancelRevive");
        Engine.Run(3.5f);
        Assert.Contains("panel: ResultScreen", Boot.Screen());
        // The score counts up from 0 and reaches the run's score within 2 s, and the highscore
        // label shows.
        Assert.Equal("0", Boot.Label("UI/Panels/Result/sessionScore"));
        Engine.Run(2f);
        Assert.Equal(inGame.scoreLabel.text, Boot.Label("UI/Panels/Result/sessionScore"));
        Assert.Equal(coins.ToString(), Boot.Label("UI/Panels/Result/sessionCoins"));
        Assert.Equal("Bonus +" + bonus, Boot.Label("UI/Panels/Result/bonusCoins"));
        Assert.Equal("New highscore!", Boot.Label("UI/Panels/Result/resultLabel"));
        Assert.Equal(5000 + coins + bonus, GsServer.State.player.coins);
        Assert.Equal((5000 + coins + bonus).ToString(), Boot.Label("UI/TopBar/coinsLabel"));

        Boot.Tap("UI_Panel_Result", "OnButtonContinue");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        // Continuing returns to the menu with the Facebook connect popup open and the player back
        // at the origin.
        Assert.Contains("popups: FacebookConnect", Boot.Screen());
        Assert.Equal(Vector3.zero, PlayerT.position);
        Boot.NoExceptions();
    }

    [Fact]
    public void AfterRunsTheMenuShowsAnInterstitialOrTheRateUsPopup()
    {
        ToMenu();
        // Three total sessions and one local session make an interstitial show when the run ends
        // at the menu.
        PlayerPrefs.SetInt("admob_totalSessions", 3);
        PlayerPrefs.SetInt("admob_localSesions", 1);
        Boot.Balance(0, 100, 0, 0);
        Play(1f);
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(0.5f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);
        // The check matches "nterstitial" so that the case of the first letter does not matter.
        Assert.Contains(AdsStandIn.Shown, s => s.Contains("nterstitial"));

        ToMenu();
        // With rateUsCounter at 25, the menu shows RateUs instead of an interstitial. The last
        // check relies on the shown-ads record starting over with the second ToMenu.
        PlayerPrefs.SetInt("rateUsCounter", 25);
        Play(1f);
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(0.5f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);
        Assert.Contains("RateUs", Boot.Screen());
        Assert.DoesNotContain(AdsStandIn.Shown, s => s.Contains("nterstitial"));
        Boot.NoExceptions();
    }

    [Fact]
    public void PauseStopsTheRunResumeCountsDownAndMenuEndsIt()
    {
        ToMenu();
        Boot.Balance(100, 0, 0, 0);
        Play(2f);
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1f);
        Assert.Contains("panel: Pause", Boot.Screen());
        // Pausing sets timeScale to 0: the player stays put and a swipe does not turn the pair.
        // Meanwhile the pause panel shows the first mission and the daily word's letter B.
        Assert.Equal(0f, Time.timeScale);
        float z = PlayerT.position.z;
        Commands.Swipe("right");
        Engine.Run(1f);
        Assert.Equal(z, PlayerT.position.z);
        Assert.Equal(0f, PlayerT.Find("RotatorMount/Rotator").eulerAngles.y, 2);
        Assert.Equal("Collect coins in one game", Boot.Label("UI/Panels/Pause/panelBody/missionContainer/mission1/descriptionLabel"));
        Assert.Equal("B", Boot.Label("UI/Panels/Pause/panelBody/dailyWord/Letter(Clone)/label"));

        Boot.Tap("UI_Panel_Pause", "OnButtonResumeGame");
        // Resume starts a countdown at 3 that reads 2 half a second later, and play goes on once
        // it ends.
        Assert.Equal("3", Boot.Label("UI/Panels/Pause/panelCounter/counterLabel"));
        Engine.Run(0.5f);
        Assert.Equal("2", Boot.Label("UI/Panels/Pause/panelCounter/counterLabel"));
        Engine.Run(2.5f);
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.True(PlayerT.position.z > z);

        // Escape pauses just as the button does. Going to the menu then resets the player to the
        // origin and timeScale to 1.
        Input.FeedKey("Escape");
        Engine.Run(1f);
        Assert.Contains("panel: Pause", Boot.Screen());
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Equal(Vector3.zero, PlayerT.position);
        Assert.Equal(1f, Time.timeScale);
        Boot.NoExceptions();
    }

    [Fact]
    public void OnADayWhoseWordIsDoneThePauseShowsTheTimeToTheNextWord()
    {
        // The word is already done today, so the pause panel shows no letters, only an hh:mm:ss
        // countdown.
        ToMenu(p => p.dailyMissionDay = GsServer.Today);
        Play(2f);
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1.5f);
        Assert.Null(Boot.Label("UI/Panels/Pause/panelBody/dailyWord/Letter(Clone)/label"));
        Assert.Matches(@"^\d\d:\d\d:\d\d$", Boot.Label("UI/Panels/Pause/panelBody/noDailyWord/nextDailyMissionTimer"));
        Boot.NoExceptions();
    }
}

/// <summary>
/// Tolerance comparer for Assert.Equal on float sequences. Two values match when they differ by at
/// most the given amount.
/// </summary>
internal class Near : System.Collections.Generic.IEqualityComparer<float>
{
    private readonly float _within;

    public Near(float within) { _within = within; }

    public bool Equals(float a, float b) => Math.Abs(a - b) <= _within;

    /// <summary>
    /// Returns 0 for every value, so any two values it treats as equal share a hash.
    /// </summary>
    public int GetHashCode(float f) => 0;
}
