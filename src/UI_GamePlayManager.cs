/*
 * Switches the gameplay UI panels in response to GlobalMessenger events, and forwards the pause
 * and revive button actions to the game-play manager reached through Fasade. Awake subscribes
 * seven handlers and OnDestroy removes the same seven, so the two lists must stay in step.
 * Starting a run, unpausing and reviving show InGame. Pausing shows Pause, player death switches
 * to Empty, and a reset shows MainMenu. The tutorial events turn the objects in
 * hidedDuringTutorial off and back on.
 */
using PribeNex;
using MUI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UI_GamePlayManager : MController<UIGamePlayPanel>
{
    public List<GameObject> hidedDuringTutorial = new List<GameObject>();

    public override void Awake() {
        base.Awake();
        GlobalMessenger.OnTutorialStarted += OnTutorialStarted;
        GlobalMessenger.OnTutorialDone += OnTutorialDone;
        GlobalMessenger.OnResetAndLoadMainScreen += OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun += OnStartRun;
        GlobalMessenger.OnPauseGame += OnPauseGame;
        GlobalMessenger.OnPlayerKilled += OnPlayerKilled;
        GlobalMessenger.OnRevive += OnRevive;
    }

    private void OnTutorialStarted() {
        hidedDuringTutorial.ForEach((o) => { o.SetActive(false); });
    }

    private void OnTutorialDone() {
        hidedDuringTutorial.ForEach((o) => { o.SetActive(true); });
    }

    public override void SwitchPanel(UIGamePlayPanel panelToOpen) {
        base.SwitchPanel(panelToOpen);
    }

    /// <summary>
    /// Casts the panel whose Type matches. No match gives null, a panel of the wrong class throws
    /// InvalidCastException, and two panels of the same type make SingleOrDefault throw.
    /// </summary>
    public T GetPanel<T>(UIGamePlayPanel type) where T : MView<UIGamePlayPanel> {
        return (T)panels.SingleOrDefault(o => o.Type == type);
    }

    #region EVENT HANDLERS
    void OnResetAndLoadMainScreen() {
        SwitchPanel(UIGamePlayPanel.MainMenu);
    }

    void OnStartRun() {
        SwitchPanel(UIGamePlayPanel.InGame);
    }

    void OnPauseGame(bool isPaused) {
        if (isPaused) {
            SwitchPanel(UIGamePlayPanel.Pause);
        }
        else {
            SwitchPanel(UIGamePlayPanel.InGame);
        }
    }

    /// <summary>
    /// The player id is not used, and any death switches to Empty.
    /// </summary>
    void OnPlayerKilled(int playerID) {
        SwitchPanel(UIGamePlayPanel.Empty);
    }

    void OnRevive() {
        SwitchPanel(UIGamePlayPanel.InGame);
    }
    #endregion

    #region PAUSE PANEL ACTIONS
    public void ResumePausedGame() {
        // The panel switches before the game resumes.
        SwitchPanel(UIGamePlayPanel.InGame);
        MSingleton<Fasade>.Instance.gamePlayManager.ResumeGame();
    }

    public void CancelPausedGame() {
        // This method switches no panel itself; it only asks the game-play manager to load the
        // main screen.
        MSingleton<Fasade>.Instance.gamePlayManager.LoadMainScreen();
    }
    #endregion

    #region REVIVE
    public void ShowRevivePopup() {
        // Panels are cleared before the popup opens. The price and the revive count are read from
        // session stats when the popup is created.
        SwitchPanel(UIGamePlayPanel.Empty);

        MSingleton<PopupManager>.Instance.CreatePopup(PopupType.Revive, new RevivePopupData {
            onRevive = OnBtnRevive,
            onCacnel = OnBtnCancelRevive,
            tokenPrice = Fasade.Instance.sesionStats.GetCurrentReviveCost(),
            numberOfReviwes = Fasade.Instance.sesionStats.GetNumberOfReviwesInCurrentSession()
        });
    }

    public void OnBtnRevive() {
        MSingleton<Fasade>.Instance.gamePlayManager.Revive();
    }

    public void OnBtnCancelRevive() {
        MSingleton<Fasade>.Instance.gamePlayManager.OnReviveCanceled();
    }
    #endregion

    private void OnDestroy() {
        GlobalMessenger.OnTutorialStarted -= OnTutorialStarted;
        GlobalMessenger.OnTutorialDone -= OnTutorialDone;
        GlobalMessenger.OnResetAndLoadMainScreen -= OnResetAndLoadMainScreen;
        GlobalMessenger.OnStartRun -= OnStartRun;
        GlobalMessenger.OnPauseGame -= OnPauseGame;
        GlobalMessenger.OnPlayerKilled -= OnPlayerKilled;
        GlobalMessenger.OnRevive -= OnRevive;
    }
}
