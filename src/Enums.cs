/*
 * The game's plain enums in the global namespace. Several names are data: BonusCode is sent to the
 * server, "__" + MissionType / AchievementType and SkinAbility are localization keys, ScreenBloomType
 * names Animator states and PowerupType names UI icons. Numbers are stored or cast: QualityProfile
 * (PlayerPrefs), ThemeScene (build scene index), AchievementType (id in the saved achievement JSON),
 * PowerupType (index of Powerup.skins).
 */

public enum UIGamePlayPanel
{
    Empty,
    MainMenu,
    InGame,
    Pause,
    ResultScreen,
    Shop,
    Zombies,
    Awards,
    Contest,
    LeaderBoards,
    Settings,
}

public enum PowerupType
{
    DoubleScore,
    Magnet,
    Jet,
    SpeedBoost,
    StartBoost,
}

public enum InteractiveObjectType
{
    Obstacle,
    Coin,
    Item,
    TutorialTrigger,
    EnviroObject,
}

public enum InteractiveBlockType
{
    Nothing,
    ObstaclesEasy,
    ObstacleMedium,
    ObstacleHard,
    Coins,
    Powerup,
    JetPack,
    Tutorial,
    UniqueItem,
}

public enum PlaceHolderType
{
    Coin,
    Collectable_Item,
    UniqueItem,
    Pattern_1x1,
    Pattern_1x2,
    Pattern_1x2_Dynamic,
    Rocket,
}

public enum CollectableItemType
{
    Powerup,
    Letter,
    MysteryBox,
    Lolipop,
}

public enum ShakeType
{
    GetHit,
    Revive,
}

public enum ScreenBloomType
{
    Quick,
    Long,
}

public enum FxType
{
    OnDestroy,
}

public enum EnviroWorldType
{
    Town,
    Village,
}

// Build scene index of the theme scene loaded additively (0 preload, 1 login, 2 game).
public enum ThemeScene
{
    Night = 3,
}

// Saved in PlayerPrefs as its number.
public enum QualityProfile
{
    High = 0,
    Low = 1,
}

// EverythingLocked first: TutorialManager starts with the default step, which must not stop time.
public enum TutorialStep
{
    EverythingLocked,
    SwipeLeft,
    SwipeRight,
    FinishTutorial,
}

public enum InputLock
{
    Unlocked,
    LockLeft,
    LockRight,
    LockAll,
}

public enum E_FsmTransition
{
    toMovement,
    toKilled,
    toPaused,
}

public enum ReviveMethod
{
    Gem,
    VdoAd,
}

// The name is the localization key of the skin's ability; noAbility is a skin without one.
public enum SkinAbility
{
    noAbility,
    coins10PercentMore,
    scoreX2Miltipler,
}

public enum SkinStatus
{
    Selected,
    CanBeSelected,
    CanBePurchased,
    NoActionAvailable,
}

public enum MissionType
{
    ScorePoints,
    CollectCoins,
    SpendCoins,
    PickupPowerups,
    PickupMagnet,
    PickupJetpack,
    PickupX2Score,
    PickupTornado,
    ActivateShield,
    UseShieldWithoutCrashing,
    UseStartBoost,
    UseScoreBoost,
    BuyMysteryBox,
    DoubleBoxReward,
    FindDiamondInMysteryBox,
    FinishDailyMission,
}

public enum AchievementType
{
    Ach_RunXTimes,
    Ach_CollectLolipops,
    Ach_CollectPowerups,
    Ach_UseStartBoost,
    Ach_UseScoreBoost,
    Ach_OpenMysteryBox,
    Ach_ClaimDailyBonusD6,
    Ach_FinishDailyChallenge,
    Ach_UnlockSkins,
    Ach_PlayWithFriends,
    Ach_PlayWithFriends_B,
}

// The name is sent to the server as BONUS_ID.
public enum BonusCode
{
    FB_LOGIN,
    FB_LIKE,
    VIDEO_GEM,
    VIDEO_UNITY_COINS,
}

// The name is shown in the error popup; E15 is not used.
public enum ErrorCode
{
    E01 = 1,
    E02,
    E03,
    E04,
    E05,
    E06,
    E07,
    E08,
    E09,
    E10,
    E11,
    E12,
    E13,
    E14,
    E16 = 16,
}
