// Progress (J20-J25): missions, achievements, daily bonus, daily word, weekly challenge, player level.
// Run events are fed through the calls the run's objects make (a coin's AddCoins, a lollipop's
// OnLolipopCollected, the distance's PushDistance), the rest through the scene's buttons.
using System;
using GameSparks.StandIn;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests
{
    private const string Bonus = "Managers/PopupManager/DailyBonusPopup(Clone)/";
    private const string Weekly = "Managers/PopupManager/WeeklyChallengePopup(Clone)/";
    private const string Missions = "UI/Panels/Awards/missions/";
    private const string Achievements = "UI/Panels/Awards/achievements/";

    // ----- J20 missions -----

    [Fact]
    public void AMissionDoneGivesItsTooltipTellsTheServerAndShowsInTheList()
    {
        Boot.ToMainMenu();
        // 40 coins stay below the first mission's goal of 100, so the server's stored amounts are
        // still all zero. A count only reaches the server once its mission is met.
        Boot.Tap("SesionStats", "AddCoins", "40");
        Engine.Run(0.5f);
        Assert.Equal(new[] { 0, 0, 0 }, GsServer.State.player.missionStatus.amounts);

        // These 60 coins bring the total to exactly 100. That completes the mission, raises its
        // tooltip and stores 100 in the first slot.
        Boot.Tap("SesionStats", "AddCoins", "60");
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: Collect coins", Boot.Screen());
        Assert.Equal(new[] { 100, 0, 0 }, GsServer.State.player.missionStatus.amounts);

        OpenAwards();
        Assert.Equal("Collect coins in one game", Boot.Label(Missions + "missionContainer/mission1/descriptionLabel"));
        Assert.Equal("100 / 100", Boot.Label(Missions + "missionContainer/mission1/doneAmountLabel"));
        Assert.Equal("Completed", Boot.Label(Missions + "missionContainer/mission1/cover/label"));
        Assert.Equal("0 / 1", Boot.Label(Missions + "missionContainer/mission2/doneAmountLabel"));
        Assert.Null(Boot.Label(Missions + "missionContainer/mission2/cover/label"));
        // One of three missions done reads as 33%. The multiplier labels show the current x1 and
        // the x2 that finishing this set would give.
        Assert.Equal("33%", Boot.Label(Missions + "precentLabel"));
        Assert.Equal("x1", Boot.Label(Missions + "currentMiltipler"));
        Assert.Equal("x2", Boot.Label(Missions + "nextMiltipler"));
        Boot.NoExceptions();
    }

    // The last mission skipped for coins completes the set: the server raises the multiplier and
    // gives the next set; a second skip without the coins only gives the tooltip.
    [Fact]
    public void SkippingTheLastMissionFinishesTheSetAndASkipWithoutCoinsIsRefused()
    {
        Boot.ToMainMenu();
        // The 100 coins and 1900 score are added first, so that skipping the one mission left open
        // finishes the set.
        Boot.Tap("SesionStats", "AddCoins", "100");
        Boot.Tap("SesionStats", "AddScore", "1900");
        Boot.Tap("UI_Panel_MainMenu", "OnButtonShop");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Shop", "SkipMission", "1");
        Engine.Run(1f);

        // The account starts with 5000 coins; the weekly challenge test reaches 6000 after a
        // 1000-coin prize. So the skip took 4500 and left 500, which is too few for the second
        // skip below. The stored multiplier of 1 shows as x2, one above the stored value.
        Assert.Equal(500, GsServer.State.player.coins);
        Assert.Equal(1, GsServer.State.player.missionMultiplayer);
        Assert.Equal(2, GsServer.State.player.missionStatus.missionID);
        Assert.Contains("Tooltip(Clone)/label: All missions done!", Boot.Screen());
        Assert.Equal("x2", Boot.Label("UI/TopBar/scoreMultiplierLabel"));

        // With only 500 coins left, this skip is refused: a tooltip appears and the balance stays
        // at 500.
        Boot.Tap("UI_Panel_Shop", "SkipMission", "0");
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: Not enough coins", Boot.Screen());
        Assert.Equal(500, GsServer.State.player.coins);

        Boot.Tap("UI_Panel_Shop", "OnButtonBack");
        Engine.Run(1f);
        OpenAwards();
        // The next set, ID 2, starts from zero with a first goal of 300. Its multiplier labels
        // move on to x2 now and x3 next.
        Assert.Equal("0 / 300", Boot.Label(Missions + "missionContainer/mission1/doneAmountLabel"));
        Assert.Equal("Use energy drinks in one game", Boot.Label(Missions + "missionContainer/mission2/descriptionLabel"));
        Assert.Equal("x2", Boot.Label(Missions + "currentMiltipler"));
        Assert.Equal("x3", Boot.Label(Missions + "nextMiltipler"));
        Boot.NoExceptions();
    }

    // After a run, unfinished per-game missions start again; a mission across games keeps its count.
    [Fact]
    public void PerGameMissionsResetAfterARunAndOthersKeepTheirCount()
    {
        // Set 4 is seeded with its second mission, which counts across games, already at 2 of 5.
        Boot.ToMainMenu(s => s.player.missionStatus = new GameSparks.StandIn.MissionStatus { missionID = 4, amounts = new[] { 0, 2, 0 } });
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(1f);
        Boot.Tap("SesionStats", "AddCoins", "40");
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);

        // The run's 40 coins never reached the server, and the stored counts are unchanged after
        // the run ends. The per-game first mission reads 0 of 2000 again, while the second still
        // reads 2 of 5.
        Assert.Equal(new[] { 0, 2, 0 }, GsServer.State.player.missionStatus.amounts);
        OpenAwards();
        Assert.Equal("0 / 2000", Boot.Label(Missions + "missionContainer/mission1/doneAmountLabel"));
        Assert.Equal("Buy mystery boxes", Boot.Label(Missions + "missionContainer/mission2/descriptionLabel"));
        Assert.Equal("2 / 5", Boot.Label(Missions + "missionContainer/mission2/doneAmountLabel"));
        Boot.NoExceptions();
    }

    // The last set done leaves no set: the list says so.
    [Fact]
    public void AfterTheLastSetTheListHasNoMissions()
    {
        // Set 5 is seeded so that the 50000 score below completes it. That finishes the final set:
        // missionID moves to 6 and the stored multiplier rises to 1.
        Boot.ToMainMenu(s => s.player.missionStatus = new GameSparks.StandIn.MissionStatus { missionID = 5, amounts = new[] { 5000, 10, 0 } });
        Boot.Tap("SesionStats", "AddScore", "50000");
        Engine.Run(0.5f);

        Assert.Equal(6, GsServer.State.player.missionStatus.missionID);
        Assert.Equal(1, GsServer.State.player.missionMultiplayer);
        OpenAwards();
        Assert.Equal("All missions done!", Boot.Label(Missions + "noMissionContainer/label"));
        // With no set left, the mission container is not shown, so its label reads null.
        Assert.Null(Boot.Label(Missions + "missionContainer/mission1/doneAmountLabel"));
    }

    // ----- J21 achievements -----

    [Fact]
    public void AnAchievementShowsItsBadgeAndIsClaimedThroughTheServer()
    {
        Boot.ToMainMenu();
        // Two lollipops pass the first level's goal of 1. The main menu's badge still stays hidden
        // until that panel is drawn again.
        Boot.Tap("SesionStats", "OnLolipopCollected", "2");
        Engine.Run(0.5f);
        Assert.Null(Boot.Label("UI/Panels/MainMenu/achievementsCounter/label"));
        // Going to the shop and back redraws the main menu, which is when the "!" badge appears.
        Boot.Tap("UI_Panel_MainMenu", "OnButtonShop");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Shop", "OnButtonBack");
        Engine.Run(1f);
        Assert.Equal("!", Boot.Label("UI/Panels/MainMenu/achievementsCounter/label"));
        OpenAwards();
        Assert.Equal("!", Boot.Label("UI/Panels/Awards/achievementsCounter/label"));
        Boot.Tap("AwardsTabs", "ShowSubcategory", "achievements");
        Engine.Run(0.5f);
        // Progress is shown capped at the goal, so 2 collected reads 1 / 1. The Claim button
        // carries a 4-token reward.
        Assert.Equal("1 / 1", Boot.Label(Achievements + "Ach_CollectLolipops/body/progress"));
        Assert.Equal("4", Boot.Label(Achievements + "Ach_CollectLolipops/body/reward/award"));
        Assert.Equal("Claim", Boot.Label(Achievements + "Ach_CollectLolipops/body/btnClaim/label"));

        // Not ready: the tap does nothing.
        Boot.Tap("Ach_RunXTimes", "OnButtonClaim");
        Engine.Run(0.5f);
        // The account starts with 50 tokens, and a claim on an unready entry leaves them there.
        Assert.Equal(50, GsServer.State.player.tokens);

        // Claiming adds the 4 tokens (50 to 54) and stores level 1 with the running value 2 on the
        // server. The entry then moves to its next goal, 2 / 5, with an 8-token reward, shows its
        // first star and drops the Claim button.
        Boot.Tap("Ach_CollectLolipops", "OnButtonClaim");
        Engine.Run(0.5f);
        Assert.Equal(54, GsServer.State.player.tokens);
        Assert.Equal("54", Boot.Label("UI/TopBar/tokensLabel"));
        Assert.Contains("{\"id\":1,\"lvl\":1,\"value\":2}", GsServer.State.player.achievements);
        Assert.Equal("2 / 5", Boot.Label(Achievements + "Ach_CollectLolipops/body/progress"));
        Assert.Equal("8", Boot.Label(Achievements + "Ach_CollectLolipops/body/reward/award"));
        Assert.Equal("*", Boot.Label(Achievements + "Ach_CollectLolipops/body/star1"));
        Assert.Null(Boot.Label(Achievements + "Ach_CollectLolipops/body/btnClaim/label"));
        Boot.Tap("UI_Panel_Awards", "OnButtonBack");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());
        // Nothing is left to claim, so the badge is hidden again on the menu.
        Assert.Null(Boot.Label("UI/Panels/MainMenu/achievementsCounter/label"));
        Boot.NoExceptions();
    }

    // Progress counts past the current goal up to the last one, the entry shows it up to the goal;
    // an absolute count (owned skins) replaces it; after the third level the entry shows only its title.
    [Fact]
    public void AchievementProgressIsShownUpToTheGoalAndTheLastLevelShowsDone()
    {
        // Achievement 1 is seeded at level 1 with value 4, and achievement 0 at level 3.
        Boot.ToMainMenu(s => s.player.achievements =
            "{\"userAchievementData\":[{\"id\":1,\"lvl\":1,\"value\":4},{\"id\":0,\"lvl\":3,\"value\":20}]}");
        Boot.Tap("SesionStats", "OnLolipopCollected", "3");
        Engine.Run(0.5f);
        OpenAwards();
        Boot.Tap("AwardsTabs", "ShowSubcategory", "achievements");
        Engine.Run(0.5f);

        // Three more lollipops raise the stored value from 4 to 7, past the goal of 5, while the
        // entry still shows 5 / 5.
        Assert.Equal("5 / 5", Boot.Label(Achievements + "Ach_CollectLolipops/body/progress"));
        Assert.Contains("{\"id\":1,\"lvl\":1,\"value\":7}", GsServer.State.player.achievements);
        // Owned skins are counted directly rather than read from the stored value; they read 2 of
        // 3 for this account. The entry at level 3 shows only its unlocked title and no progress.
        Assert.Equal("2 / 3", Boot.Label(Achievements + "Ach_UnlockSkins/body/progress"));
        Assert.Equal("Play games", Boot.Label(Achievements + "Ach_RunXTimes/unlocked/titleUnlocked"));
        Assert.Null(Boot.Label(Achievements + "Ach_RunXTimes/body/progress"));
    }

    // ----- J22 daily bonus -----

    [Fact]
    public void TheDailyBonusGreetsIsClaimedAndCountsDownToTheNext()
    {
        // From a fresh start, the daily bonus popup opens on its own once the name is set. It
        // shows day 1 with a Claim button.
        Boot.Start();
        Engine.Run(6f);
        Player.Commands.Type("Tester");
        Boot.Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        Assert.Equal("Claim", Boot.Label(Bonus + "buttonLabel"));
        Assert.Equal("Day 1", Boot.Label(Bonus + "dayLabel1"));
        Assert.Equal("Day 6+", Boot.Label(Bonus + "dayLabel6"));
        Assert.Equal("+5 to score multiplier", Boot.Label(Bonus + "rewardLabel6"));
        string before = Boot.Label(Bonus + "nextBonusTimerLabel");
        // The countdown to the next bonus starts just under twelve hours. It changes within two
        // seconds, so it ticks while the popup is open.
        Assert.Matches("^11:59:\\d\\d$", before);
        Engine.Run(2f);
        Assert.NotEqual(before, Boot.Label(Bonus + "nextBonusTimerLabel"));

        // Closing claims day 1, whose multiplier shows as x1. Reopening the popup from the menu on
        // the same day offers only Close.
        Boot.Tap("DailyBonusPopup", "OnButtonClose");
        Engine.Run(1f);
        Assert.Equal("x1", Boot.Label("UI/TopBar/scoreMultiplierLabel"));
        Boot.Tap("UI_Panel_MainMenu", "OnButtonBonus");
        Engine.Run(1f);
        Assert.Equal("Close", Boot.Label(Bonus + "buttonLabel"));
        Boot.Tap("DailyBonusPopup", "OnButtonClose");
        Engine.Run(1f);
        // Day 1 opens no mystery box, unlike day 6.
        Assert.DoesNotContain("DailyBonus", Boot.Screen());
        Assert.DoesNotContain("MysteryBox", Boot.Screen());
        Boot.NoExceptions();
    }

    // At midnight the countdown ends, the server grants the next day and the button offers the claim.
    [Fact]
    public void TheCountdownEndsWithTheNextDayToClaim()
    {
        // The clock is set 30 seconds before midnight UTC, after today's bonus was taken, so the
        // popup reopened from the menu offers only Close.
        Boot.ToMainMenu(s => s.clock = "2024-03-13T23:59:30Z");
        Boot.Tap("UI_Panel_MainMenu", "OnButtonBonus");
        Engine.Run(1f);
        Assert.Equal("Close", Boot.Label(Bonus + "buttonLabel"));
        Assert.Matches("^00:00:1\\d$", Boot.Label(Bonus + "nextBonusTimerLabel"));

        // Running 18 seconds crosses midnight. The server counts a second day in a row, the button
        // offers Claim again, and closing the popup applies x2.
        Engine.Run(18f);
        Assert.Equal("Claim", Boot.Label(Bonus + "buttonLabel"));
        Assert.Equal(2, GsServer.State.player.daysInRow);
        Boot.Tap("DailyBonusPopup", "OnButtonClose");
        Engine.Run(1f);
        Assert.Equal("x2", Boot.Label("UI/TopBar/scoreMultiplierLabel"));
        Boot.NoExceptions();
    }

    // The sixth day in a row adds a mystery box and counts for its achievement.
    [Fact]
    public void DaySixAddsAMysteryBox()
    {
        Boot.Start();
        // This state is set before the login flow runs: five days in a row ending yesterday make
        // today the sixth.
        GsServer.State.player.daysInRow = 5;
        GsServer.State.player.lastBonusDay = GsServer.Today - 1;
        Engine.Run(6f);
        Player.Commands.Type("Tester");
        Boot.Tap("SetNamePopup", "OnClick");
        Engine.Run(5f);
        Boot.Tap("DailyBonusPopup", "OnButtonClose");
        Engine.Run(1f);

        // Day 6 opens a mystery box popup and adds +5 on top of x1, giving x6. It also gives
        // achievement 6 its first count of 1.
        Assert.Matches("popups: .*MysteryBox", Boot.Screen());
        Assert.Equal("x6", Boot.Label("UI/TopBar/scoreMultiplierLabel"));
        Assert.Contains("\"id\":6,\"lvl\":0,\"value\":1", GsServer.State.player.achievements);
        Boot.NoExceptions();
    }

    // ----- J23 daily word -----

    [Fact]
    public void TheDailyWordPopupShowsTheLettersThenTheTimeToTheNextWord()
    {
        Boot.ToMainMenu(tutorialDone: true);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonDaillyChallenge");
        Engine.Run(1f);
        // Splitting the screen text on the enabled letter label marker gives one more piece than
        // there are matches, so five letters are showing.
        Assert.Equal(5, Boot.Screen().Split("/enabled/Letter(Clone)/label: ").Length - 1);
        Assert.Contains("Letter(Clone)/label: S", Boot.Screen());
        Boot.Tap("DaillyChallengePopup", "OnClick");
        Engine.Run(1f);

        // A run with the word: the banner shows what is left and slides away.
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(0.5f);
        // The run's banner lists the whole word BOOST as still to collect.
        Assert.Equal("BOOST", Boot.Label("UI/DailyWordNotification/labelToCollect"));
        foreach (char letter in "BOOST")
        {
            // Each letter of the word is fed in order. Once all five are collected, the server
            // stores today as the day the word was done.
            Boot.Tap("SesionStats", "OnLetterCollected", letter.ToString());
        }
        Engine.Run(0.5f);
        Assert.Equal(GsServer.Today, GsServer.State.player.dailyMissionDay);
        Assert.Equal("BOOST", Boot.Label("UI/DailyWordNotification/labelCollected"));
        Engine.Run(3f);
        // Three seconds later the collected banner is gone, so its label reads null.
        Assert.Null(Boot.Label("UI/DailyWordNotification/labelCollected"));
        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);

        Boot.Tap("UI_Panel_MainMenu", "OnButtonDaillyChallenge");
        Engine.Run(1f);
        Assert.DoesNotContain("Letter(Clone)", Boot.Screen());
        // With today's word done, the popup shows no letters, only the countdown to the next word,
        // which is just under twelve hours.
        Assert.Matches("^11:5\\d:\\d\\d$", Boot.Label("Managers/PopupManager/DaillyChallangePopup(Clone)/disabled/nextDailyMissionTimer"));
        Boot.NoExceptions();
    }

    // ----- J24 weekly challenge -----

    [Fact]
    public void TheWeeklyChallengeShowsItsLevelsAndLollipopsPayTheReward()
    {
        Boot.ToMainMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonWC");
        Engine.Run(1f);
        // Level 1 asks for 10 lollipops and pays 1000 coins, level 3 asks for 50, and the week has
        // four days left.
        Assert.Equal("Level 1", Boot.Label(Weekly + "level1/levelLabel"));
        Assert.Equal("Coins / x1000", Boot.Label(Weekly + "level1/rewardLabel"));
        Assert.Equal("0/10", Boot.Label(Weekly + "level1/goalLabel"));
        Assert.Equal("0/50", Boot.Label(Weekly + "level3/goalLabel"));
        Assert.Equal("4 days", Boot.Label(Weekly + "timer"));

        // Ten single lollipops, one frame apart, meet level 1's goal of 10. The prize takes the
        // coins from 5000 to 6000 on both the server and the top bar.
        for (int i = 0; i < 10; i++)
        {
            Boot.Tap("SesionStats", "OnLolipopCollected", "1");
            Engine.Step();
        }
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: Weekly challenge level done!", Boot.Screen());
        Assert.Contains("Tooltip(Clone)/label: Coins x1000", Boot.Screen());
        Assert.Equal(6000, GsServer.State.player.coins);
        Assert.Equal("6000", Boot.Label("UI/TopBar/coinsLabel"));

        Boot.Tap("WeeklyChallengePopup", "OnButtonClose");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonWC");
        Engine.Run(1f);
        // Reopened, the popup shows level 1 as Completed at 10/10, and level 2 starts at 0 of 25.
        Assert.Equal("Completed", Boot.Label(Weekly + "level1/rewardLabel"));
        Assert.Equal("10/10", Boot.Label(Weekly + "level1/goalLabel"));
        Assert.Equal("0/25", Boot.Label(Weekly + "level2/goalLabel"));
        Boot.NoExceptions();
    }

    // An item prize goes to the inventory; after the third level lollipops are no longer sent.
    [Fact]
    public void AnItemPrizeFillsTheInventoryAndTheFinishedChallengeTakesNoMoreLollipops()
    {
        // The challenge is seeded at current level 1 with 24 lollipops, one short of level 2's
        // goal of 25. Its definition is a DeepClone of the server's challenge, an independent
        // copy.
        Boot.ToMainMenu(s => s.player.weeklyChallenge = new GameSparks.StandIn.WeeklyChallenge
        {
            weekID = 11, currentLevel = 1, lolipops = 24, challenge = (JObject)GsServer.State.weeklyChallenge.DeepClone()
        });
        // The 25th lollipop completes level 2, whose prize is an item. The energy drink count
        // reads 4 on both the server and the top bar.
        Boot.Tap("SesionStats", "OnLolipopCollected", "1");
        Engine.Run(0.5f);
        Assert.Equal(4, GsServer.State.player.goods["_ENERGY_DRINK"]);
        Assert.Equal("4", Boot.Label("UI/TopBar/shieldLabel"));

        // Of 51 more lollipops, the first 50 meet level 3's goal, and its prize takes tokens from
        // 50 to 60. The challenge then stands at level 3 with 0 lollipops, so the 51st was not
        // counted.
        for (int i = 0; i < 51; i++)
        {
            Boot.Tap("SesionStats", "OnLolipopCollected", "1");
            Engine.Step();
        }
        Engine.Run(0.5f);
        Assert.Equal(60, GsServer.State.player.tokens);
        Assert.Equal((3, 0), (GsServer.State.player.weeklyChallenge.currentLevel, GsServer.State.player.weeklyChallenge.lolipops));
        Boot.NoExceptions();
    }

    // ----- J25 player level -----

    [Fact]
    public void DistanceFillsTheLevelBarAndALevelUpIsSaved()
    {
        Boot.ToMainMenu();
        Assert.Equal("1", Boot.Label("UI/Panels/MainMenu/lvlLabel"));
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(1f);
        int left = LevelLeft();
        // Level 1 needs 310 m, and a second of running has used some of it, so 250 to 309 m
        // remain.
        Assert.InRange(left, 250, 309);
        Boot.Tap("LevelUpManager", "PushDistance", "10");
        // PushDistance takes its meters straight off the remainder, and the label updates without
        // any frame being run.
        Assert.Equal(left - 10, LevelLeft());
        Assert.Equal("2", Boot.Label("UI/Panels/InGame/nextLevelLabel"));

        // Pushing exactly the rest reaches the goal. LEVEL UP! appears, level 2 is shown and saved
        // under playerLevel in PlayerPrefs, and it still shows on the menu after the run.
        Boot.Tap("LevelUpManager", "PushDistance", (left - 10).ToString());
        Assert.Contains("Tooltip(Clone)/label: LEVEL UP!", Boot.Screen());
        Assert.Equal("2", Boot.Label("UI/Panels/InGame/currentLevelLabel"));
        Assert.Equal(2, PlayerPrefs.GetInt("playerLevel"));

        Boot.Tap("UI_Panel_InGame", "OnButtonPause");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(1f);
        Assert.Equal("2", Boot.Label("UI/Panels/MainMenu/lvlLabel"));
        Boot.NoExceptions();
    }

    // Level 1 needs 310 m, level 2 350 m, and from level 3 on ln(level) x 420 m.
    [Fact]
    public void EachLevelNeedsItsDistance()
    {
        Boot.ToMainMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(1f);
        // Pushing all of level 1's remainder plus 1 m levels up and starts level 2's 350 m,
        // leaving 349. Doing the same for level 2 starts level 3, which needs ln(3) x 420 = 461.4
        // m; less the 1 m pushed, it reads 460.
        Boot.Tap("LevelUpManager", "PushDistance", LevelLeft().ToString());
        Boot.Tap("LevelUpManager", "PushDistance", "1");
        Assert.Equal(349, LevelLeft());
        Boot.Tap("LevelUpManager", "PushDistance", "349");
        Boot.Tap("LevelUpManager", "PushDistance", "1");
        Assert.Equal("3", Boot.Label("UI/Panels/InGame/currentLevelLabel"));
        Assert.Equal(460, LevelLeft());
    }

    private static int LevelLeft()
    {
        // The label ends in M, so "309M" parses as 309. A missing label throws here.
        return int.Parse(Boot.Label("UI/Panels/InGame/distanceLevtLabel").TrimEnd('M'));
    }

    // ----- re-check through a real run (a returning player) -----

    // Distance fills the level bar, coins count for the coins mission, and the run's end counts for
    // the games-played achievement and starts the per-game missions again.
    [Fact]
    public void ARealRunCountsForTheLevelTheMissionsAndTheAchievements()
    {
        Boot.ToMainMenu(tutorialDone: true);
        // A coins-only track makes the coins mission count up. Within 60 s it must reach 5, and by
        // then the level remainder is below 300.
        Boot.Balance(100, 0, 0, 0);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Assert.True(Boot.RunUntil(() => MissionManager.Instance.GetCurrentMissionStatus().amounts[0] >= 5, 60f));
        Assert.True(LevelLeft() < 300);

        // Switching to an obstacle track ends the run. Declining the revive and continuing from
        // the result then returns to the menu.
        Boot.Balance(0, 100, 0, 0);
        Assert.True(Boot.RunUntil(() => Boot.Screen().Contains("popups: Revive")), "no death");
        Engine.Run(0.5f);
        Boot.Tap("RevivePopup", "OnBtnCancelRevive");
        Engine.Run(3.5f);
        Boot.Tap("UI_Panel_Result", "OnButtonContinue");
        Engine.Run(1f);
        Assert.Contains("panel: MainMenu", Boot.Screen());

        // The run's end reset the per-game coins mission to 0 of 100. It also counted one game for
        // the games-played achievement, which is now ready to claim.
        Assert.Equal(new[] { 0, 0, 0 }, GsServer.State.player.missionStatus.amounts);
        OpenAwards();
        Assert.Equal("0 / 100", Boot.Label(Missions + "missionContainer/mission1/doneAmountLabel"));
        Assert.Equal("!", Boot.Label("UI/Panels/Awards/achievementsCounter/label"));
        Boot.Tap("AwardsTabs", "ShowSubcategory", "achievements");
        Engine.Run(0.5f);
        Assert.Equal("1 / 1", Boot.Label(Achievements + "Ach_RunXTimes/body/progress"));
        Boot.NoExceptions();
    }

    private static void OpenAwards()
    {
        // Waits a second for the Awards panel before any of its labels are read.
        Boot.Tap("UI_Panel_MainMenu", "OnButtonAwards");
        Engine.Run(1f);
    }
}
