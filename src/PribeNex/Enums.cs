/*
 * PribeNex enums: popup kinds (BasePopup.Type, PopupManager.CreatePopup), the sound kinds that
 * SoundManager looks up in its lists, and haptic strengths.
 */
namespace PribeNex
{
    /// <summary>
    /// PopupManager.CreatePopup matches these values against BasePopup.Type; a value with no prefab
    /// in its list logs an error and shows nothing.
    /// </summary>
    public enum PopupType
    {
        Error,
        SetName,
        Update,
        Msg_NewHighscore,
        DailyBonus,
        DaillyChallange,
        MysteryBox,
        FacebookConnect,
        FacebookGroup,
        RateUs,
        Revive,
        NewSkin,
        BuySingleItem,
        WeeklyChallenge,
        SimplePopup,
        MoreGames,
        QuitPopup,
        TournamentPrizes,
        TournamentResult,
        ChangeLog,
    }

    /// <summary>
    /// PurchaseComplete is played by IapManager only after the server has accepted a purchase.
    /// </summary>
    public enum Sfx_Single
    {
        BtnIn,
        BtnOut,
        Tap,
        TapGlass,
        Swipe,
        StartGame,
        Shoot,
        GetHit,
        HitGlass,
        Explosion,
        SmallExplosion,
        PortalOut,
        CollectPowerup,
        ActivatePowerup,
        ActivateShield_A,
        JetLoop,
        WindLoop,
        Tornado,
        Lighting,
        Warning,
        PauseCounter,
        ScoreLoop,
        TutorialStepDone,
        Aplause,
        PurchaseComplete,
        MagicDust,
        MysteryBoxPrize,
        mb_A,
        mb_B,
    }

    /// <summary>
    /// PopupShowHide is played by each tournament result row when it appears.
    /// </summary>
    public enum Sfx_Random
    {
        Light,
        PopupShowHide,
    }

    public enum Sfx_Ambient
    {
        Town,
        Rain,
    }

    public enum Sfx_MainMusic
    {
        Menu,
        GameMusic,
    }

    public enum Sfx_Sequence
    {
        carHorn,
    }

    /// <summary>
    /// HapticManager.Impact gives the same vibration for both values.
    /// </summary>
    public enum ImpactFeedback
    {
        Light,
        Medium,
    }
}
