/*
 * Shows the pre-run boost panel at each run start and after each revival. It offers the start
 * boost by inventory count and, only on a new run, the score boost. Each button shows a
 * collected-item effect, records the achievement and consumes one item through GsController and in
 * the local inventory. It then applies the boost and hides itself. The start boost goes through
 * PowerupManager as a timed power-up, while the score boost goes straight to SesionStats; both
 * components are taken from this same GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLevelBoostManager : MonoBehaviour
{
    public GameObject startBoostBtn;
    public Text startBoostLabel;
    public GameObject scoreBoostBtn;
    public Text scoreBoostLabel;

    PowerupManager _powerupManager;
    SesionStats _sesionStats;

    public Animator panelAnimation;
    public CanvasGroup canvasGroup;

    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnRevive += OnRevive;
        _powerupManager = GetComponent<PowerupManager>();
        _sesionStats = GetComponent<SesionStats>();
    }

    /// <summary>
    /// Changes only alpha and interactable, so the panel stays active and in layout while hidden.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (visible)
        {
            canvasGroup.alpha = 1;
            canvasGroup.interactable = true;
        }
        else
        {
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
        }
    }

    void InitPreLevelMenu(bool fromNewGame)
    {
        SetVisible(true);

        int startBoostCount = MSingleton<GameData>.Instance.playerInventory.GetItemAmount("_START_BOOST");
        // A count of zero hides the button, but the label is still set to the count.
        startBoostBtn.SetActive(startBoostCount > 0);
        startBoostLabel.text = startBoostCount.ToString();
        if (fromNewGame)
        {
            int scoreBoostCount = MSingleton<GameData>.Instance.playerInventory.GetItemAmount("_SCORE_BOOST");
            scoreBoostBtn.SetActive(scoreBoostCount > 0);
            scoreBoostLabel.text = scoreBoostCount.ToString();
        }
        else
        {
            // After a revival the score boost is never offered, even if the player holds some.
            scoreBoostBtn.SetActive(false);
        }

        panelAnimation.gameObject.SetActive(true);
        // Plays Show from the start on layer 0, so a panel that is already shown replays its
        // animation.
        panelAnimation.Play("Show", 0, 0);
    }

    public void OnButtonAvtivateStartBoost()
    {
        MSingleton<UI_CollectedItemVfx>.Instance.Show(MSingleton<GameData>.Instance.GetIcon("_START_BOOST"), Language.Get("__START_BOOST"));
        MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_UseStartBoost, 1);
        GsController.ConsumeVirtualGoods("_START_BOOST", 1);
        MSingleton<GameData>.Instance.playerInventory.ConsumeItemLocally("_START_BOOST", 1);
        _powerupManager.ActivatePowerup(PowerupType.StartBoost);
        // Only this button is hidden; the score boost stays available in the same panel.
        startBoostBtn.SetActive(false);
        MSingleton<Fasade>.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Quick);
    }

    public void OnButtonAvtivateScoreBoost()
    {
        MSingleton<UI_CollectedItemVfx>.Instance.Show(MSingleton<GameData>.Instance.GetIcon("_SCORE_BOOST"), Language.Get("__SCORE_BOOST"));
        MSingleton<AchievementManager>.Instance.UpdateAchievement(AchievementType.Ach_UseScoreBoost, 1);
        GsController.ConsumeVirtualGoods("_SCORE_BOOST", 1);
        MSingleton<GameData>.Instance.playerInventory.ConsumeItemLocally("_SCORE_BOOST", 1);
        _sesionStats.ActivateScoreBoost();
        scoreBoostBtn.SetActive(false);
        MSingleton<MissionManager>.Instance.UpdateMission(MissionType.UseScoreBoost, 1);
        MSingleton<Fasade>.Instance.fxController.CreateScreenBloomFx(ScreenBloomType.Quick);
    }

    void OnResetAndLoadMainScreen()
    {
        // Hiding the animator's object hides the panel on return to the main screen;
        // InitPreLevelMenu enables it again.
        panelAnimation.gameObject.SetActive(false);
    }

    void OnStartRun()
    {
        InitPreLevelMenu(true);
    }

    void OnRevive()
    {
        InitPreLevelMenu(false);
    }

    void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnRevive -= OnRevive;
    }
}
