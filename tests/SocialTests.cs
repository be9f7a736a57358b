using System;
using System.Linq;
using Facebook.Unity;
using GameSparks.Core;
using GameSparks.StandIn;
using UnityEngine;
using Xunit;

public class SocialTests
{
    private const string Global = "_GLOBAL_LEADERBOARD";
    private const string Board = "UI/Panels/Leaderboards/LeaderboardsTabs/";
    private const string Tournament = "UI/Panels/Contest/ContestTabs/TournamentTab/Tournament/";
    private const string Rewards = "UI/Panels/Awards/friendRewards/socialPanel/container/FriendRewardEntry(Clone)/";

    // J30: every Facebook button of the menu's panels signs in, logs in to the server with Facebook
    // (the player gets the Facebook name), pays the FB_LOGIN bonus once and turns social mode on.
    [Theory]
    [InlineData("OnBtnLeaderboard", null, "UI_Panel_Leaderboards", "OnButtonJoinCompetition")]
    [InlineData("OnButtonSettings", null, "UI_Panel_Settings", "FacebookLogIn")]
    [InlineData("OnButtonAwards", "friendRewards", "UI_SubpanelFriendsRewards", "OnButtonJoinCompetition")]
    [InlineData("OnButtonShop", null, "UI_Panel_Shop", "OnButton_LoginToFacebook")]
    public void EachFacebookButtonConnectsAndPaysTheBonusOnce(string menuButton, string tab, string target, string method)
    {
        ToMenu();
        Boot.Tap("UI_Panel_MainMenu", menuButton);
        Engine.Run(1f);
        if (tab != null)
        {
            Boot.Tap("AwardsTabs", "ShowSubcategory", tab);
            Assert.Equal("Connect with Facebook", Boot.Label("UI/Panels/Awards/friendRewards/notSocialPanel/label"));
        }
        Boot.Tap(target, method);
        if (target == "UI_Panel_Shop")
        {
            Boot.Tap("FacebookConnectPopup", "OnButtonConnect");
        }
        Engine.Run(2f);

        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.Contains("Tooltip(Clone)/label: Connected to Facebook!", Boot.Screen());
        Assert.Equal("70", Boot.Label("UI/TopBar/tokensLabel"));
        Assert.True(GameData.Instance.isSocial);
        Assert.Equal("10000000000001", GsServer.State.player.facebookId);
        Assert.Equal("Stand-in User", GsServer.State.player.displayName);

        // Connecting again: the server refuses a second bonus.
        Boot.Tap("UI_Panel_MainMenu", "OnBtnLeaderboard");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Leaderboards", "OnButtonJoinCompetition");
        Engine.Run(2f);
        Assert.Equal(70, GsServer.State.player.tokens);
        Assert.Equal("70", Boot.Label("UI/TopBar/tokensLabel"));
        Boot.NoExceptions();
    }

    // J30 after a run: the result screen's button, and the offer popup after Continue (closing it
    // leaves the player unconnected).
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AfterARunTheResultButtonAndTheOfferPopupConnect(bool fromResult)
    {
        ToMenu();
        RunToResult();
        Engine.Run(3f);
        if (fromResult)
        {
            Boot.Tap("UI_Panel_Result", "OnButtonJoinCompetition");
        }
        else
        {
            Boot.Tap("UI_Panel_Result", "OnButtonContinue");
            Engine.Run(2f);
            Assert.Contains("popups: FacebookConnect", Boot.Screen());
            Boot.Tap("FacebookConnectPopup", "OnButtonClose");
            Engine.Run(1f);
            Assert.False(GameData.Instance.isSocial);
            Assert.Null(GsServer.State.player.facebookId);
            Boot.Tap("UI_Panel_MainMenu", "OnButtonShop");
            Engine.Run(1f);
            Boot.Tap("UI_Panel_Shop", "OnButton_LoginToFacebook");
            Boot.Tap("FacebookConnectPopup", "OnButtonConnect");
        }
        Engine.Run(2f);

        Assert.Contains("panel: MainMenu", Boot.Screen());
        Assert.True(GameData.Instance.isSocial);
        Assert.Contains("FB_LOGIN", GsServer.State.player.claimedBonuses);
        Boot.NoExceptions();
    }

    // J30: invite from the leaderboards and the result screen, share from the friend rewards.
    [Fact]
    public void InviteAndShareGoToFacebook()
    {
        ToMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnBtnLeaderboard");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Leaderboards", "OnButtonInvite");
        Boot.Tap("UI_Panel_Leaderboards", "OnButtonBack");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonAwards");
        Engine.Run(1f);
        Boot.Tap("AwardsTabs", "ShowSubcategory", "friendRewards");
        Boot.Tap("UI_SubpanelFriendsRewards", "OnButtonShare");
        Engine.Run(0.5f);

        Assert.Contains("to 10000000000002,10000000000003", Assert.Single(FacebookStandIn.Invites));
        Assert.Single(FacebookStandIn.Shares);
    }

    // J31: the global top (a new player has no row yet: the board still loads), hall of fame, and
    // friends (a stand-in list until connected).
    [Theory]
    [InlineData(0L)]
    [InlineData(3000L)]
    public void LeaderboardsShowGlobalHallOfFameAndFriends(long best)
    {
        ToMenu(s => { if (best > 0) { s.player.scores[Global] = best; s.player.scores["_HALL_OF_FAME_LEADERBOARD"] = best; } });
        Boot.Tap("UI_Panel_MainMenu", "OnBtnLeaderboard");
        Engine.Run(1f);

        string[] global = { "Carla", "Anna", "Dmitri", "Ben", "Emma" };
        if (best > 0)
        {
            global = new[] { "Carla", "Anna", "Dmitri", "Tester", "Ben", "Emma" };
        }
        Assert.Equal(global, Column(Board + "GlobalTab/Global/entry", "nameLabel"));
        Assert.Equal(Enumerable.Range(1, global.Length).Select(i => i.ToString()), Column(Board + "GlobalTab/Global/entry", "rankLabel"));
        UiLeaderboardEntry[] rows = UnityEngine.Object.FindObjectsOfType<UiLeaderboardEntry>();
        Assert.Equal(best > 0 ? 1 : 0, rows.Count(r => r.bck.color == r.bckColors[2]));
        Assert.Null(Boot.Label("UI/Panels/Leaderboards/LeaderboardsTabs/GlobalTab/Global/entry" + (global.Length + 1) + "/nameLabel"));

        Boot.Tap("LeaderboardsTabs", "ShowSubcategory", "HallOfFame");
        Engine.Run(1f);
        Assert.Equal(global, Column(Board + "HallOfFameTab/HallOfFame/container/LeaderboardEntry(Clone)", "nameLabel"));

        Boot.Tap("LeaderboardsTabs", "ShowSubcategory", "Friends");
        Engine.Run(1f);
        Assert.Equal("Connect with Facebook to play with friends", Boot.Label("UI/Panels/Leaderboards/LeaderboardsTabs/FriendsTab/Friends/fakeFriendList/label"));
        Boot.Tap("UI_Panel_Leaderboards", "OnButtonJoinCompetition");
        Engine.Run(2f);
        Boot.Tap("UI_Panel_MainMenu", "OnBtnLeaderboard");
        Engine.Run(1f);
        Boot.Tap("LeaderboardsTabs", "ShowSubcategory", "Friends");
        Engine.Run(1f);
        string[] friends = best > 0 ? new[] { "Anna", "Stand-in User", "Ben" } : new[] { "Anna", "Ben" };
        Assert.Equal(friends, Column(Board + "FriendsTab/Friends/container/LeaderboardEntry(Clone)", "nameLabel"));
        Boot.NoExceptions();
    }

    // J32: the current week's board and countdown, the prizes popup, and last week's winners with
    // the confetti for the first.
    [Fact]
    public void TheTournamentShowsTheWeeksBoardPrizesAndLastWeeksWinners()
    {
        ToMenu();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonContest");
        Engine.Run(2f);

        Assert.Equal(new[] { "Carla", "Anna", "Ben" }, Column(Tournament + "entry", "nameLabel"));
        Assert.Equal(new[] { "12000", "6000", "1200" }, Column(Tournament + "entry", "scoreLabel"));
        Assert.Equal("Week 11", Boot.Label(Tournament + "currentTournamentObject/currentWeekLabel"));
        Assert.Equal("4 days left", Boot.Label(Tournament + "timer/tournamentTimer"));
        Assert.Equal("Results Week 10", Boot.Label(Tournament + "btnResult/lastWeekBtnLabel"));

        Boot.Tap("SubPanelTournament", "OnBtnCheskRewards");
        Engine.Run(0.5f);
        Assert.Contains("popups: TournamentPrizes", Boot.Screen());
        Boot.Tap("TournamentPrizesPopup", "OnButtonClose");
        Engine.Run(0.5f);

        ParticleSystem confetti = Fasade.Instance.fxController.uiKomfetti;
        confetti.Stop();
        Boot.Tap("SubPanelTournament", "OnBtnCheckResults");
        Engine.Run(0.2f);
        Assert.Equal("Week 10", Boot.Label("Managers/PopupManager/TournamentResultPopup(Clone)/weekLabel"));
        Assert.Equal(new[] { "Carla", "Anna", "Dmitri" }, Column("Managers/PopupManager/TournamentResultPopup(Clone)/entry", "playerName"));
        Assert.False(confetti.isPlaying);
        Engine.Run(1.2f);
        Assert.True(confetti.isPlaying);
        Boot.Tap("TournamentResultPopup", "OnButtonClose");
        Engine.Run(0.5f);
        Assert.DoesNotContain("TournamentResult", Boot.Screen());
    }

    // J32: the last seconds count down in h:m:s; at the end the game asks again and the server's
    // next week starts the countdown over. Without the server the tab says so.
    [Fact]
    public void TheCountdownEndsIntoTheNextWeekAndAFailedDownloadShowsNoTournament()
    {
        ToMenu(s => s.clock = "2024-03-17T23:59:00Z");
        Boot.Tap("UI_Panel_MainMenu", "OnButtonContest");
        Engine.Run(2f);
        Assert.Matches("^00:00:[0-4][0-9]$", Boot.Label(Tournament + "timer/tournamentTimer"));

        Engine.Run(60f);
        Assert.Equal("6 days left", Boot.Label(Tournament + "timer/tournamentTimer"));
        Assert.Equal(12, GsServer.State.currentTournament.weekID);

        Boot.Tap("UI_Panel_Contest", "OnButtonBack");
        Engine.Run(1f);
        GS.StandInOffline = true;
        Boot.Tap("UI_Panel_MainMenu", "OnButtonContest");
        Engine.Run(2f);
        Assert.Contains("Tooltip(Clone)/label: Something went wrong. Try again later.", Boot.Screen());
        Assert.True(GameObject.Find("noTournamnet").activeInHierarchy);
        Assert.Null(Boot.Label(Tournament + "currentTournamentObject/currentWeekLabel"));
    }

    // J33: the friends' runs since the last claim; a ready friend pays once (the server refuses a
    // second claim); a friend not ready yet is dropped from the list until the tab opens again.
    [Fact]
    public void FriendRewardsListClaimOnceAndReopen()
    {
        ToMenu();
        Connect();
        OpenFriendRewards();
        Assert.Equal(new[] { "Anna", "Ben" }, Column("UI/Panels/Awards/friendRewards/socialPanel/container/FriendRewardEntry(Clone)", "userName"));
        Assert.Equal("12/40", Boot.Label(Rewards + "inProgress/amountLabel"));
        Assert.Equal("Claim", Boot.Label(Rewards + "readyToClaim/label"));
        Assert.Equal("!", Boot.Label("UI/Panels/Awards/friendRewardsCounter/label"));

        UI_FriendRewardEntry[] entries = UnityEngine.Object.FindObjectsOfType<UI_FriendRewardEntry>();
        entries[0].OnButtonClaim();
        Engine.Run(0.5f);
        Assert.Contains("Tooltip(Clone)/label: +500 coins", Boot.Screen());
        Assert.Equal("5500", Boot.Label("UI/TopBar/coinsLabel"));
        Assert.Null(Boot.Label(Rewards + "readyToClaim/label"));
        Assert.Null(Boot.Label("UI/Panels/Awards/friendRewardsCounter/label"));
        entries[0].OnButtonClaim();
        Engine.Run(0.5f);
        Assert.Equal(5500, GsServer.State.player.coins);

        entries[1].OnButtonClaim();
        Engine.Run(0.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UI_FriendRewardEntry>());
        for (int i = 0; i < 2; i++)
        {
            Boot.Tap("AwardsTabs", "ShowSubcategory", "missions");
            Boot.Tap("AwardsTabs", "ShowSubcategory", "friendRewards");
            Engine.Run(0.5f);
        }
        Assert.Equal(new[] { "Ben", "Anna" }, Column("UI/Panels/Awards/friendRewards/socialPanel/container/FriendRewardEntry(Clone)", "userName"));
        Boot.NoExceptions();
    }

    // J33: in a run the bar shows the points left to the next friend's best, lowest first, and
    // closes once every friend is passed.
    [Fact]
    public void InARunTheFriendGoalCountsDownToEachFriendThenCloses()
    {
        ToMenu(s => s.players.ForEach(o => o.scores[Global] = o.displayName == "Ben" ? 20 : o.displayName == "Anna" ? 50 : o.scores[Global]));
        Connect();
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(1f);

        string goal = "UI/Panels/InGame/socialGoal/label";
        Assert.Equal(20 - Score(), long.Parse(Boot.Label(goal)));
        Assert.True(RunUntil(() => Score() >= 22, 30f));
        Assert.Equal(50 - Score(), long.Parse(Boot.Label(goal)));
        Assert.True(RunUntil(() => Score() > 50, 30f));
        Assert.Null(Boot.Label(goal));
    }

    // J34: a run that passes others on the global board brings the server's message: the new rank
    // and how many players were passed; its close button comes after two seconds.
    [Theory]
    [InlineData(2500, 5, "You beat 1 player!")]
    [InlineData(11, 4, "You beat 2 players!")]
    public void PassingPlayersBringsTheNewHighscoreMessage(int ben, int rank, string passed)
    {
        ToMenu(s =>
        {
            s.player.scores[Global] = 1;
            s.players.ForEach(o => o.scores[Global] = o.displayName == "Emma" ? 10 : o.displayName == "Ben" ? ben : o.scores[Global]);
        });
        RunToResult(() => Score() > 12);
        Assert.True(RunUntil(() => Boot.Screen().Contains("popups: Msg_NewHighscore"), 2f));

        Assert.Equal(rank.ToString(), Boot.Label("Managers/PopupManager/Msg_NewHighscorePopup(Clone)/rankText"));
        Assert.Equal(passed, Boot.Label("Managers/PopupManager/Msg_NewHighscorePopup(Clone)/statsText"));
        MessagePopup_NewHighscore popup = UnityEngine.Object.FindObjectOfType<MessagePopup_NewHighscore>();
        Assert.False(popup.closeBtn.activeSelf);
        Engine.Run(2.5f);
        Assert.True(popup.closeBtn.activeSelf);
        Boot.Tap("MessagePopup_NewHighscore", "OnClick");
        Engine.Run(0.5f);
        Assert.DoesNotContain("Msg_NewHighscore", Boot.Screen());
    }

    // A player who finished the tutorial, at the main menu; `arrange` sets the server up first.
    private static void ToMenu(Action<ServerState> arrange = null) => Boot.ToMainMenu(arrange, true);


    private static void Connect()
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonSettings");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Settings", "FacebookLogIn");
        Engine.Run(3f);
    }

    private static void OpenFriendRewards()
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonAwards");
        Engine.Run(1f);
        Boot.Tap("AwardsTabs", "ShowSubcategory", "friendRewards");
        Engine.Run(0.5f);
    }

    private static long Score() => long.Parse(Boot.Label("UI/Panels/InGame/scoreLabel") ?? "0");

    // Plays until `until` (if given), then declines every revive until the result screen.
    private static void RunToResult(Func<bool> until = null)
    {
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        if (until != null)
        {
            Assert.True(RunUntil(until, 40f));
        }
        Assert.True(RunUntil(() =>
        {
            RevivePopup revive = UnityEngine.Object.FindObjectOfType<RevivePopup>();
            if (revive != null)
            {
                revive.OnBtnCancelRevive();
            }
            return Boot.Screen().Contains("panel: ResultScreen");
        }, 90f, false));
    }

    private static bool RunUntil(Func<bool> done, float seconds, bool revive = true) => Boot.RunUntil(done, seconds, revive);


    // The values of one label over a list's rows, in order: the rows' paths start with `rows`.
    private static string[] Column(string rows, string label)
    {
        return Boot.Screen().Split('\n').Select(l => l.Trim())
            .Where(l => l.StartsWith(rows) && l.Contains("/" + label + ": "))
            .Select(l => l.Substring(l.IndexOf(": ") + 2)).ToArray();
    }
}
