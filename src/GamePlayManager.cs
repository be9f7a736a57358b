/*
 * Coordinates game state changes: start, pause, resume, death, revive, return to the main screen
 * and full reload. Most transitions toggle the world animator through the fx controller, set
 * Time.timeScale and broadcast a GlobalMessenger event. On each return to the main screen it also
 * counts games played this session. It may then show a Facebook prompt, an interstitial ad or a
 * rating request.
 */
using PribeNex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GamePlayManager : MonoBehaviour
{
    private bool _showConnectToFbPopup = false;
    private bool _connectToFbPopupShowed = false;
    private int _localSesion_playedGames = 0;

    void Awake()
    {
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
    }

    void Start()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(true);
        MSingleton<FadeScreenController>.Instance.FadeOut(null, true);
        LoadMainScreen();

        if (MSingleton<GameData>.Instance.hasDailyBonusToClaim == true)
        {
            MSingleton<PopupManager>.Instance.CreatePopup<DailyBonusPopupData>(PopupType.DailyBonus, new DailyBonusPopupData());
        }

        LoadThemeScene(GameData.SCENE_TO_LOAD);

        MSingleton<ChangeLogController>.Instance.CheckChangeLog();
    }

    public void LoadThemeScene(ThemeScene theme)
    {
        SceneManager.LoadScene((int)theme, LoadSceneMode.Additive);
    }

    //called from back button, from result screen, when player want's to go to from
    //revive popup back to resultscreen and when revive is cancelled. 
    public void LoadMainScreen()
    {
        // Restores normal time, which PauseGame sets to 0, before broadcasting the reset.
        Time.timeScale = 1.0f;

        GlobalMessenger.OnResetAndLoadMainScreen();
    }

    public void StartGame()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.Shoot);
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.StartGame);
        GlobalMessenger.OnStartRun();
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(false);
    }

    public void PauseGame()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(true);
        Time.timeScale = 0.0f;
        GlobalMessenger.OnPauseGame(true);
    }

    public void ResumeGame()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(false);
        Time.timeScale = 1.0f;
        GlobalMessenger.OnPauseGame(false);
    }

    public void OnPlayerKilled(int playerID)
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(true);
        GlobalMessenger.OnPlayerKilled(playerID);
    }

    public void OnKilledAnimationDone()
    {
        // In simulator mode a death goes straight back to the main screen instead of offering a
        // revive.
        if (Balancer.SIMULATOR)
        {
            MSingleton<Fasade>.Instance.gamePlayManager.LoadMainScreen();
        }
        else
        {
            MSingleton<Fasade>.Instance.uiManager.ShowRevivePopup();
        }
    }

    public void Revive()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(false);
        GlobalMessenger.OnRevive();
    }

    public void OnReviveCanceled()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(true);
        LoadResultScreen();
    }

    void LoadResultScreen()
    {
        MSingleton<Fasade>.Instance.fxController.UpdateWorldAnimator(true);

        if (MSingleton<Fasade>.Instance.sesionStats.IsMysteryBoxAvailable())
        {
            // The popup is handed LoadResultScreen as its callback, so the mystery-box check can
            // run again before the result screen is reached.
            MSingleton<PopupManager>.Instance.CreatePopup<MysteryBoxPopupPopupData>(PopupType.MysteryBox, new MysteryBoxPopupPopupData(LoadResultScreen));
        }
        else
        {
            MSingleton<Fasade>.Instance.uiManager.SwitchPanel(UIGamePlayPanel.ResultScreen);
        }
    }

    public void ReloadGame()
    {
        GsController.DisconnectFromServer();
        // Unity's Destroy takes effect at the end of the frame, so these objects still exist when
        // LoadScene is issued.
        Destroy(MSingleton<GameData>.Instance.gameObject);
        Destroy(MSingleton<SoundManager>.Instance.gameObject);
        System.GC.Collect();
        SceneManager.LoadScene(0);
        Time.timeScale = 1.0f;
    }

    void OnConnectedToFacebookInGame(bool success)
    {
    }

    void OnResetAndLoadMainScreen()
    {
        // Simulator runs skip all session counting and prompts.
        if (Balancer.SIMULATOR)
            return;

        _localSesion_playedGames++;

        // OnStartRun arms this flag only until the prompt has been shown once. So the Facebook
        // prompt appears at most once per component lifetime, after a run, and only for a
        // non-social player.
        if (_showConnectToFbPopup && !MSingleton<GameData>.Instance.isSocial)
        {
            MSingleton<PopupManager>.Instance.CreatePopup<FacebookConnectPopupData>(PopupType.FacebookConnect, new FacebookConnectPopupData(OnConnectedToFacebookInGame));
            _connectToFbPopupShowed = true;
            _showConnectToFbPopup = false;
        }

        // A stored -1 marks the rating request as done and freezes the counter. Otherwise each
        // return adds one, so starting from 0 the counter reaches 26 after 26 returns. That is the
        // first value above the default threshold of 25.
        int rateUsCounter = PlayerPrefs.GetInt("rateUsCounter", 0);

        if (rateUsCounter != -1)
        {
            ++rateUsCounter;
            PlayerPrefs.SetInt("rateUsCounter", rateUsCounter);
        }


        // Ads and rating run only when no unique skin unlock happens and this is not the first
        // return of the session. The LoadMainScreen call in Start already counts as that first
        // return.
        if (!MSingleton<SkinManager>.Instance.TryToUnlockUniqueSkinDelayed())
        {
            if (_localSesion_playedGames > 1)
            {
                // An available interstitial takes priority; the rating branch is reached only when
                // none is ready.
                if (MSingleton<PribeNex.AdMediation>.Instance.IsInterstitialAvailable())
                {
                    Debug.LogError("TO DO SHOW AD!");
                    MSingleton<PribeNex.AdMediation>.Instance.ShowInterstitial(() => { });
                }
                else if (rateUsCounter != -1 && rateUsCounter > RemoteData.RATE_US_POPUP_RUN_COUNT)
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        MSingleton<PopupManager>.Instance.CreatePopup<RateUsPopupData>(PopupType.RateUs, new RateUsPopupData());
                    }
                    else
                    {
                        // Outside Android, the native rating request is made and the counter is
                        // set to -1 so it is not repeated.
                        IosRate.RateRequest();
                        PlayerPrefs.SetInt("rateUsCounter", -1);
                    }
                }
            }
        }
    }

    void OnStartRun()
    {
        if (!_connectToFbPopupShowed && !MSingleton<GameData>.Instance.isSocial)
        {
            _showConnectToFbPopup = true;
        }
    }

    private void OnDestroy()
    {
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
    }
}
