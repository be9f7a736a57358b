// In the run (J13-J19): powerups, pre-run boosts, the shield, collectables, rockets, the
// environment and the tutorial; through the game scene as the player runs, swipes and taps.
using System;
using System.Linq;
using GameSparks.StandIn;
using Player;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from Play, which boots to the main menu, taps Play and runs half a second. The
/// test then moves time with Engine.Run or RunUntil and reads on-screen text through Boot.Label
/// paths, which give null when no such line is shown.
/// </summary>
public class InRunTests
{
    private const string InGame = "UI/Panels/InGame/";
    /// <summary>
    /// Timer icons are cloned under this container, so an icon's label is read at Icons + type +
    /// "Icon(Clone)/label".
    /// </summary>
    private const string Icons = InGame + "powerupIconContainer/";

    // J13
    [Fact]
    public void APickedUpPowerupShowsItsIconWithATimerThenEnds()
    {
        Play();
        Powerup pickup = SlotWith(CollectableItemType.Powerup, 30f).GetComponentInChildren<Powerup>();
        string type = pickup.powerupType.ToString();

        // The label appears only once the pickup 30 units ahead has been run into and collected,
        // which must happen within 5 s.
        Assert.True(RunUntil(() => Boot.Label(Icons + type + "Icon(Clone)/label") == type, 5f));
        Assert.False(pickup.gameObject.activeInHierarchy);
        UiTimerIcon icon = UnityEngine.Object.FindObjectOfType<UiTimerIcon>();
        Engine.Run(1f);
        // The bar counts down from 1 while the powerup lasts, so one more second leaves it between
        // 0.7 and 0.9.
        Assert.InRange(icon.bar.fillAmount, 0.7f, 0.9f);
        Assert.True(RunUntil(() => Boot.Label(Icons + type + "Icon(Clone)/label") == null, 12f));
        Boot.NoExceptions();
    }

    [Fact]
    public void EachPowerupAppliesItsEffectForItsUpgradeLevel()
    {
        // Owning _2XSCORE_1 puts DoubleScore at upgrade level 1 while Magnet stays at level 0,
        // which gives the two powerups different durations below.
        Play(p => p.goods["_2XSCORE_1"] = 1);
        CapsuleCollider magnet = Fasade.Instance.playerController.GetComponentInChildren<CapsuleCollider>();
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.DoubleScore);
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Magnet);
        Assert.Equal("x2", Boot.Label(InGame + "scoreMultpilerLabel"));
        // The magnet works by widening this collider from its normal radius of 1.3 to 9.
        Assert.Equal(9f, magnet.radius);

        // Level 1 lasts 8 s, level 0 5.5 s.
        Engine.Run(2f);
        // DoubleScore at level 1 (8 s): 1 − 2/8 = 0.75. Magnet at level 0 (5.5 s): 1 − 2/5.5 ≈
        // 0.64. Both are compared to one decimal place.
        Assert.Equal(0.75f, Timer("DoubleScore").bar.fillAmount, 1);
        Assert.Equal(0.64f, Timer("Magnet").bar.fillAmount, 1);
        Engine.Run(3.6f);
        // At 5.6 s the 5.5 s Magnet has ended and the radius is back to 1.3, but the 8 s
        // DoubleScore still shows x2.
        Assert.Equal(1.3f, magnet.radius);
        Assert.Null(Timer("Magnet"));
        Assert.Equal("x2", Boot.Label(InGame + "scoreMultpilerLabel"));
        Assert.True(RunUntil(() => Timer("DoubleScore") == null, 4f));
        // The multiplier label can go back to x1 a little after the timer icon is gone, hence the
        // separate wait.
        Assert.True(RunUntil(() => Boot.Label(InGame + "scoreMultpilerLabel") == "x1", 6f));
        Boot.NoExceptions();
    }

    [Fact]
    public void TheJetLiftsThePlayerOverItsOwnPatternsThenLands()
    {
        Play();
        Transform pivot = Fasade.Instance.playerController.GetComponent<StateMovement>().playerRotator;
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Jet);
        Engine.Run(1f);
        // After one second of Jet, the rotator pivot is lifted to height 16.
        Assert.Equal(16f, pivot.position.y);
        // JetBlocks counts only patterns placed on the track at x 0, so this checks that two
        // patterns are out at first.
        Assert.Equal(2, JetBlocks());
        Assert.Contains("JetIcon(Clone)/label: Jet", Boot.Screen());

        // Level 0 spawns three patterns in all; the coins up there are collected.
        Engine.Run(4.4f);
        Assert.Equal(3, JetBlocks());
        Assert.NotEqual("0", Boot.Label(InGame + "coinsLabel"));
        Engine.Run(0.8f);
        // At 6.2 s the Jet has ended: the player is back on the ground and its icon is gone.
        Assert.Equal(0f, pivot.position.y);
        Assert.DoesNotContain("JetIcon", Boot.Screen());
        Boot.NoExceptions();
    }

    [Fact]
    public void APowerupWaitsWhileThePlayerIsDead()
    {
        Play();
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Magnet);
        UiTimerIcon icon = Timer("Magnet");
        PlaceAhead(InteractiveBlockType.ObstacleMedium, "Medium0", 8f);
        // The death is not revived here (revive: false), so the timer can be observed while the
        // player is dead.
        Assert.True(RunUntil(() => Boot.Screen().Contains("panel: Empty"), 2f, revive: false));
        float fill = icon.bar.fillAmount;
        Engine.Run(3f);
        // The bar is frozen while the Empty panel of a death is shown.
        Assert.Equal(fill, icon.bar.fillAmount);

        // Uses this class's RunUntil, whose default revive is true, so the revive popup is
        // answered and the run returns to InGame.
        Assert.True(RunUntil(() => Boot.Screen().Contains("panel: InGame"), 5f));
        Engine.Run(0.5f);
        Assert.True(icon.bar.fillAmount < fill);
        Boot.NoExceptions();
    }

    [Fact]
    public void APickupNeverRepeatsTheLastTypeAndGivesNoJetOrSpeedDuringABoost()
    {
        Play();
        Powerup first = SlotWith(CollectableItemType.Powerup, 60f).GetComponentInChildren<Powerup>();
        Powerup second = SlotWith(CollectableItemType.Powerup, 80f).GetComponentInChildren<Powerup>();
        // The slot 80 units ahead is filled after the one at 60, so it must not repeat the last
        // type given.
        Assert.NotEqual(first.powerupType, second.powerupType);
        Assert.True(new[] { first, second }.Count(p => p.powerupType == PowerupType.Jet || p.powerupType == PowerupType.SpeedBoost) <= 1);

        // A boost turns a Jet or SpeedBoost pickup on the track into DoubleScore.
        Boot.Tap("PreLevelBoostManager", "OnButtonAvtivateStartBoost");
        // After the boost, both pickups are DoubleScore or Magnet, whatever they were before.
        Assert.All(new[] { first, second }, p => Assert.True(p.powerupType == PowerupType.DoubleScore || p.powerupType == PowerupType.Magnet));
        Boot.NoExceptions();
    }

    // Jet and speed boost end alike: each end moves the level clock on as much.
    [Fact]
    public void ASpeedBoostMakesThePlayerFastAndEndsLikeTheJet()
    {
        Play();
        Transform player = Fasade.Instance.playerController.transform;
        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.SpeedBoost);
        float z = player.position.z;
        Engine.Run(1f);
        // With SpeedBoost active, the player covers more than 50 units of z in one second.
        Assert.True(player.position.z - z > 50f);
        float boostStep = StepAtEnd("SpeedBoost");
        Assert.Contains("panel: InGame", Boot.Screen());

        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Jet);
        float jetStep = StepAtEnd("Jet");
        Assert.True(jetStep > 0f);
        // The Jet started after the boost has ended must give the level clock the same step, to
        // three decimals.
        Assert.Equal(jetStep, boostStep, 3);
        Boot.NoExceptions();
    }

    // J14
    [Fact]
    public void TheStartAndScoreBoostsEachUseOneItemAndApply()
    {
        Play();
        // A new player's server state holds two start boosts, shown on the button.
        Assert.Equal("2", Boot.Label(InGame + "InRunButtons/PreLevelBoost/StartBoostButton/count"));
        Boot.Tap("PreLevelBoostManager", "OnButtonAvtivateScoreBoost");
        Assert.Equal("x4", Boot.Label(InGame + "scoreMultpilerLabel"));
        Boot.Tap("PreLevelBoostManager", "OnButtonAvtivateStartBoost");
        Engine.Run(0.2f);

        Assert.Equal("Start boost", Boot.Label("UI/CollectedItemVfx/label"));
        Assert.Contains("StartBoostIcon(Clone)/label: StartBoost", Boot.Screen());
        // Once used, both boost buttons are hidden for the rest of the run even though one of each
        // is left, as the goods below show.
        Assert.Null(Boot.Label(InGame + "InRunButtons/PreLevelBoost/StartBoostButton/count"));
        Assert.Null(Boot.Label(InGame + "InRunButtons/PreLevelBoost/ScoreBoostButton/count"));
        // Each boost takes one item on the server: 2 becomes 1.
        Assert.Equal(1, GsServer.State.player.goods["_START_BOOST"]);
        Assert.Equal(1, GsServer.State.player.goods["_SCORE_BOOST"]);
        Engine.Run(7f);
        Assert.DoesNotContain("StartBoostIcon", Boot.Screen());
        Assert.Contains("panel: InGame", Boot.Screen());
        Boot.NoExceptions();
    }

    [Fact]
    public void WithoutBoostsTheirButtonsStayHidden()
    {
        Play(p => p.goods.Remove("_START_BOOST"));
        Assert.Null(Boot.Label(InGame + "InRunButtons/PreLevelBoost/StartBoostButton/count"));
        Assert.Equal("2", Boot.Label(InGame + "InRunButtons/PreLevelBoost/ScoreBoostButton/count"));
    }

    // J15
    [Fact]
    public void TheShieldUsesADrinkAbsorbsOneHitAndComesBackAfterItsCooldown()
    {
        Play();
        // The shield costs one energy drink (2 becomes 1), and its button's count is hidden while
        // the shield is up.
        Boot.Tap("ShieldController", "OnButtonUseShield");
        Engine.Run(0.2f);
        Assert.Contains("ShieldIcon(Clone)/label: Shield", Boot.Screen());
        Assert.Null(Boot.Label(InGame + "InRunButtons/ShieldButton/count"));
        Assert.Equal(1, GsServer.State.player.goods["_ENERGY_DRINK"]);

        // The hit 8 units ahead is absorbed: the run stays InGame and the shield icon goes away.
        PlaceAhead(InteractiveBlockType.ObstacleMedium, "Medium0", 8f);
        Engine.Run(2f);
        Assert.Contains("panel: InGame", Boot.Screen());
        Assert.DoesNotContain("ShieldIcon", Boot.Screen());
        // About 9 s after activation the button returns, showing the one drink left.
        Engine.Run(7.1f);
        Assert.Equal("1", Boot.Label(InGame + "InRunButtons/ShieldButton/count"));
        Boot.NoExceptions();
    }

    [Fact]
    public void WithoutDrinksTheShieldButtonGivesATooltip()
    {
        Play(p => p.goods.Remove("_ENERGY_DRINK"));
        Boot.Tap("ShieldController", "OnButtonUseShield");
        Assert.Contains("Tooltip(Clone)/label: No energy drinks left", Boot.Screen());
        Assert.DoesNotContain("ShieldIcon", Boot.Screen());
    }

    // J16
    [Fact]
    public void PickupSlotsGiveLettersOfTheDailyWordAndLollipops()
    {
        Play();
        bool letter = false, lolipop = false;
        // Up to 30 slots are placed; the loop stops once both a letter and a lollipop have been
        // seen.
        for (int i = 0; i < 30 && !(letter && lolipop); i++)
        {
            CollectableItem slot = PlaceAhead(InteractiveBlockType.Powerup, "Powerup", 15f).GetComponentInChildren<CollectableItem>();
            // What the slot shows is read before it is collected, because collecting deactivates
            // the slot.
            CollectableItemType? kind = Shown(slot);
            Assert.True(RunUntil(() => !slot.gameObject.activeSelf, 6f));
            letter |= kind == CollectableItemType.Letter;
            lolipop |= kind == CollectableItemType.Lolipop;
        }

        Assert.True(letter && lolipop);
        // The daily word (BOOST in the next test) starts with B, so a collected letter shows at
        // least the B.
        Assert.StartsWith("B", Boot.Label("UI/DailyWordNotification/labelCollected"));
        Assert.True(RunUntil(() => GsServer.State.player.weeklyChallenge.lolipops > 0
            && Boot.Label(InGame + "wcStatus") == GsServer.State.player.weeklyChallenge.lolipops + "/10", 6f));
        Boot.NoExceptions();
    }

    [Fact]
    public void TheSpelledWordAndAPickedUpBoxEachGiveAMysteryBoxAfterTheRun()
    {
        Play();
        SesionStats stats = Fasade.Instance.sesionStats;
        // The loop stops once isDailyWordAvailable turns false, meaning the word is spelled, or
        // after 10 letters.
        for (int i = 0; i < 10 && stats.isDailyWordAvailable; i++)
        {
            CollectableItem slot = SlotWith(CollectableItemType.Letter, 15f);
            Assert.True(RunUntil(() => !slot.gameObject.activeSelf, 6f));
        }
        Engine.Run(0.2f);
        // Spelling the word marks today's daily mission on the server.
        Assert.Equal(GsServer.Today, GsServer.State.player.dailyMissionDay);
        Assert.Equal("BOOST", Boot.Label("UI/DailyWordNotification/labelCollected"));

        // With the word done a slot offers a box (one time in four) while none is collected.
        CollectableItem box = SlotWith(CollectableItemType.MysteryBox, 15f);
        Assert.True(RunUntil(() => !box.gameObject.activeSelf, 6f));
        // The box counts in the session stats at once, but it is only given after the run.
        Assert.Equal(1, stats.CollectedMysteryBoxesCount());

        // Dead, the revive declined: the word's box, then the picked-up one, then the result.
        PlaceAhead(InteractiveBlockType.ObstacleMedium, "Medium0", 8f);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<RevivePopup>() != null, 4f, revive: false));
        Engine.Run(1f);
        // The revive is declined a second after the popup appears.
        Boot.Tap("RevivePopup", "OnBtnCancelRevive");
        for (int i = 0; i < 2; i++)
        {
            // Waits until the second line of the screen dump names a MysteryBox popup, then opens
            // it and closes it. This happens twice: once for the word's box and once for the
            // picked-up box.
            Assert.True(RunUntil(() => Boot.Screen().Split('\n')[1].Contains("MysteryBox"), 6f, revive: false));
            Boot.Tap("MysteryBoxPopup", "OnButtonOpenReward");
            Engine.Run(1.1f);
            Boot.Tap("MysteryBoxPopup", "OnButtonClose");
            Engine.Run(1f);
        }
        Assert.Contains("panel: ResultScreen", Boot.Screen());
        Boot.NoExceptions();
    }

    [Fact]
    public void AUniqueSkinPartAddsTheSkinsCurrencyOnTheServer()
    {
        Play();
        CollectableUniqueItem part = PlaceAhead(InteractiveBlockType.UniqueItem, "UniqueItem1", 15f).GetComponentInChildren<CollectableUniqueItem>();
        // The part's sprite is named after the server currency it adds.
        Assert.Equal("_CUR_SKIN_16", part.sprite.sprite.name);
        Assert.True(RunUntil(() => !part.gameObject.activeSelf, 3f));
        Engine.Run(0.2f);
        Assert.Equal(1, GsServer.State.player.currencies["_CUR_SKIN_16"]);
        Boot.NoExceptions();
    }

    // J17
    [Fact]
    public void AReachedRocketLightsItsLaneFliesAndAJetDestroysIt()
    {
        Play();
        Obstacle_Rocket rocket = PlaceAhead(InteractiveBlockType.ObstacleMedium, "Rockets1", 70f).GetComponentInChildren<Obstacle_Rocket>();
        Assert.Null(Boot.Label(InGame + "RocketWarnings/Lane0"));
        // The rocket's lane warning is not lit when the rocket is placed 70 units ahead, only once
        // the player reaches it. Only lane 0 lights up, and the warning sound plays.
        Assert.True(RunUntil(() => Boot.Label(InGame + "RocketWarnings/Lane0") == "rocket!", 3f));
        Assert.Null(Boot.Label(InGame + "RocketWarnings/Lane1"));
        Assert.True(Sound(PribeNex.Sfx_Single.Warning).isPlaying);
        float z = rocket.missle.position.z;
        Engine.Run(0.5f);
        // The missile flies toward the player, so its z decreases.
        Assert.True(rocket.missle.position.z < z);

        Fasade.Instance.powerupManager.ActivatePowerup(PowerupType.Jet);
        // Starting a Jet destroys the rocket at once and puts out its warning and sound.
        Assert.False(rocket.gameObject.activeSelf);
        Assert.Null(Boot.Label(InGame + "RocketWarnings/Lane0"));
        Assert.False(Sound(PribeNex.Sfx_Single.Warning).isPlaying);
        Boot.NoExceptions();
    }

    [Fact]
    public void ARocketInThePlayersLaneKillsAndItsWarningGoesOut()
    {
        Play();
        Engine.Run(1f);
        // B turns onto the diagonal lane (x 3.54) that the rocket at x 2.5 comes down.
        Commands.Swipe("right");
        PlaceAhead(InteractiveBlockType.ObstacleHard, "Rockets1", 70f);
        // After the right swipe, the lane warning appears in Lane3.
        Assert.True(RunUntil(() => Boot.Label(InGame + "RocketWarnings/Lane3") != null, 2f));
        Assert.True(RunUntil(() => Boot.Screen().Contains("panel: Empty"), 5f, revive: false));
        // After the death, no missile of any rocket is left active.
        Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<Obstacle_Rocket>().Count(r => r.missle.gameObject.activeSelf));
        Assert.False(Sound(PribeNex.Sfx_Single.Warning).isPlaying);
        Boot.NoExceptions();
    }

    // J18
    [Fact]
    public void TheEnvironmentStreamsSwitchesThemeRainsAndCarsExplodeWithoutDeath()
    {
        Play();
        EnviroManager enviro = UnityEngine.Object.FindObjectOfType<EnviroManager>();
        FxController fx = Fasade.Instance.fxController;
        Transform player = Fasade.Instance.playerController.transform;
        bool town = false, village = false, carHit = false;
        RunUntil(() =>
        {
            // Counts only blocks at x 0 more than 200 units ahead, so both themes must appear
            // ahead of the player during the run.
            foreach (EnviroBlock block in enviro.GetComponentsInChildren<EnviroBlock>().Where(b => b.transform.position.x == 0f && b.transform.position.z > 200f))
            {
                town |= block.name.StartsWith("Town");
                village |= block.name.StartsWith("Village");
            }
            // Picks a car more than 20 units ahead of the player. The nested RunUntil below runs
            // the engine itself, for up to 8 s.
            EnviroCar car = UnityEngine.Object.FindObjectsOfType<EnviroCar>().FirstOrDefault(c => c.transform.position.z > player.position.z + 20f);
            if (car != null && !carHit)
            {
                // The characters start in the outer lanes, the cars' lanes. Hit (not left behind): it
                // goes before the player passes it, and the run goes on.
                carHit = RunUntil(() => !car.gameObject.activeSelf, 8f, revive: false) && player.position.z < car.transform.position.z
                    && Boot.Screen().Contains("panel: InGame");
            }
            // The outer loop ends once both themes have been seen, a car has exploded without
            // ending the run, and rain is falling. The loop gives up after 60 s.
            return town && village && carHit && fx.rainParticles.emission.enabled;
        }, 60f);

        Assert.True(town && village && carHit);
        Assert.True(fx.rainParticles.emission.enabled);
        // At least one lightning bolt's animator must be in its Play state.
        Assert.True(fx.bolts.Any(b => b.anim.GetCurrentAnimatorStateInfo(0).IsName("Play")));
        Boot.NoExceptions();
    }

    // J19
    [Fact]
    public void TheFirstRunTeachesBothSwipesAndSettingsReplayIt()
    {
        Play(tutorialDone: false);
        // During the tutorial run the shield button shows no count.
        Assert.Null(Boot.Label(InGame + "InRunButtons/ShieldButton/count"));
        Animator hand = UnityEngine.Object.FindObjectOfType<TutorialAnimationFx>().GetComponent<Animator>();
        // The tutorial pauses the game (timeScale 0) and shows the hand animation for a left
        // swipe.
        Assert.True(RunUntil(() => Time.timeScale == 0f, 15f));
        Assert.True(hand.GetCurrentAnimatorStateInfo(0).IsName("Left"));

        // The wrong way is locked: the game waits for a left swipe.
        Commands.Swipe("right");
        Engine.Run(1f);
        Assert.Equal(0f, Time.timeScale);
        Commands.Swipe("left");
        Engine.Run(0.5f);
        // Only the expected left swipe resumes time, while the right swipe above left it paused.
        Assert.Equal(1f, Time.timeScale);
        Assert.True(RunUntil(() => Time.timeScale == 0f, 10f));
        Assert.True(hand.GetCurrentAnimatorStateInfo(0).IsName("Right"));
        Commands.Swipe("right");
        Assert.True(RunUntil(() => Boot.Label("UI/Tutorial/label") == "Well done! Now run!", 10f));
        Engine.Run(2.1f);
        Assert.Equal("2", Boot.Label(InGame + "InRunButtons/ShieldButton/count"));
        // Finishing the tutorial clears the preference that marks it pending, and 2.1 s later the
        // shield button shows two drinks.
        Assert.Equal(0, PlayerPrefs.GetInt("IS_IN_TUTORIAL_2"));

        // Escape opens the pause panel, and from there the test goes to the menu, then settings,
        // then "replay tutorial".
        Commands.Execute("key Escape");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Pause", "OnButtonGoToMenu");
        Engine.Run(2f);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonSettings");
        Engine.Run(1f);
        Boot.Tap("UI_Panel_Settings", "OnBtnReplyTutorial");
        Engine.Run(1f);
        Assert.Equal("Swipe left or right to turn", Boot.Label("UI/Tutorial/label"));
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        // Replaying the tutorial makes the next run pause for the swipe lesson again.
        Assert.True(RunUntil(() => Time.timeScale == 0f, 15f));
        Boot.NoExceptions();
    }

    // A new player reaches the menu (the tutorial already done unless asked), then taps Play.
    private static void Play(Action<PlayerState> arrange = null, bool tutorialDone = true)
    {
        // Adapts the caller's arrange, which works on the player state, to Boot's server-level
        // arrange.
        Boot.ToMainMenu(s => arrange?.Invoke(s.player), tutorialDone);
        Boot.Tap("UI_Panel_MainMenu", "OnButtonPlay");
        Engine.Run(0.5f);
    }


    /// <summary>
    /// Unlike Boot.RunUntil, this wrapper revives by default, so tests that want to see a death
    /// must pass revive: false.
    /// </summary>
    private static bool RunUntil(Func<bool> done, float seconds, bool revive = true) => Boot.RunUntil(done, seconds, revive);


    // The track's next block, of this name, placed `ahead` of the player as the manager places it.
    private static InteractiveBlock PlaceAhead(InteractiveBlockType type, string name, float ahead)
    {
        InteractiveManager track = UnityEngine.Object.FindObjectOfType<InteractiveManager>();
        // Returns the oldest used block to its pool when more than three are in use, which keeps
        // pool blocks free for placing.
        if (track.used.Count > 3)
        {
            track.PutBack(track.used[0]);
        }
        InteractiveBlock placed = track.used.FirstOrDefault(b => b.name.StartsWith(name));
        CollectionData pool = track.collections.Single(c => c.type == type);
        // If every block of this name is already in use, the used one found above is put back so
        // it can be taken again.
        if (!pool.available.Any(b => b.name.StartsWith(name)))
        {
            track.PutBack(placed);
        }
        InteractiveBlock block = pool.available.First(b => b.name.StartsWith(name));
        pool.available.Remove(block);
        track.used.Add(block);
        // Puts the block on the track at x 0 ahead of the player. For a player at z 100 and ahead
        // 15, it lands at (0, 0, 115).
        block.transform.position = new Vector3(0f, 0f, Fasade.Instance.playerController.transform.position.z + ahead);
        block.ActivateBlock();
        return block;
    }

    // Places pickup slots ahead until one shows `kind`.
    private static CollectableItem SlotWith(CollectableItemType kind, float ahead)
    {
        // Each slot shows a random item, so up to 40 slots are tried and each miss is put back
        // before the next. If none shows the kind, the method throws.
        for (int i = 0; i < 40; i++)
        {
            InteractiveBlock block = PlaceAhead(InteractiveBlockType.Powerup, "Powerup", ahead);
            CollectableItem slot = block.GetComponentInChildren<CollectableItem>();
            if (Shown(slot) == kind)
            {
                return slot;
            }
            UnityEngine.Object.FindObjectOfType<InteractiveManager>().PutBack(block);
        }
        throw new InvalidOperationException("no " + kind);
    }

    /// <summary>
    /// The slot's item is the first entry whose reference object is active; null when none is
    /// active.
    /// </summary>
    private static CollectableItemType? Shown(CollectableItem slot) => slot.items.FirstOrDefault(o => o.reference.activeSelf)?.type;

    // Jet patterns placed on the track (pooled blocks wait aside, at x >= 100).
    private static int JetBlocks() =>
        UnityEngine.Object.FindObjectOfType<InteractiveManager>().container.GetComponentsInChildren<InteractiveBlock>(true)
            .Count(b => b.name.StartsWith("Jet") && b.transform.position.x == 0f);

    // The rocket speed (from the level clock) gained in the frame a powerup ends.
    private static float StepAtEnd(string id)
    {
        float before = Obstacle_Rocket.Speed;
        // Steps one frame at a time, recording the speed before each step, so after the loop
        // `before` holds the speed from just before the frame that removed the timer. If no timer
        // exists at the start, the result is 0.
        while (Timer(id) != null)
        {
            before = Obstacle_Rocket.Speed;
            Engine.Step();
        }
        return Obstacle_Rocket.Speed - before;
    }

    /// <summary>
    /// Gives null once the powerup's timer icon has been removed.
    /// </summary>
    private static UiTimerIcon Timer(string id) => UnityEngine.Object.FindObjectsOfType<UiTimerIcon>().FirstOrDefault(i => i.id == id);

    /// <summary>
    /// Single throws unless exactly one SfxSingle plays this sound type.
    /// </summary>
    private static AudioSource Sound(PribeNex.Sfx_Single type) =>
        UnityEngine.Object.FindObjectsOfType<SfxSingle>().Single(s => s.sfxType == type).GetComponent<AudioSource>();
}
