/*
 * Pause screen shown during a run. It lists the daily mission letters or a countdown to the next
 * mission, shows the three current missions, and on resume runs a short countdown before the game
 * continues. Show builds letter objects into createdLetters and subscribes to the daily bonus
 * timer only when no daily mission is available. Both Hide and HideImmediately destroy those
 * letters and remove both handlers; removing a handler that was never added is harmless. Going to
 * the menu skips the countdown and loads the main screen directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MUI;

/// <summary>
/// UI panel shown while the game is paused.
/// </summary>
public class UI_Panel_Pause : MView<UIGamePlayPanel>
{
    public PreLevelBoostManager preLevelBoostPanel;

    public GameObject dailyMissionEnabledObject;
    public GameObject dailyMissionDisabledObject;
    public Text nextDailyMissionTimer;

    public Transform letterContainer;
    public GameObject letterPrefab;
    /// <summary>
    /// Letter objects instantiated by Show; the panel owns them and destroys them on either hide
    /// path.
    /// </summary>
    public List<GameObject> createdLetters = new List<GameObject>();

    //States
    public GameObject panelBody;
    public GameObject panelCounter;
    public Text counterLabel;

    //Achievements
    public GameObject missionContainer;
    public GameObject noMissionContainer;
    public UI_MissionItem[] achievementItems;

    public bool disableMainCamera;
    public Camera mainCamera;

    /// <summary>
    /// Countdown steps; reset to 4 on each Show and counted down by CounterCorutine.
    /// </summary>
    public int timeLeft = 4;
    public override UIGamePlayPanel Type
    {
        get
        {
            return UIGamePlayPanel.Pause;
        }
    }

    public override void Show()
    {
        // The boost panel is hidden while paused and restored by both hide paths and by going to
        // the menu.
        preLevelBoostPanel.SetVisible(false);

        MSingleton<UiTopBar>.Instance.SetUiBackground(true);

        createdLetters.Clear();

        MSingleton<UiTopBar>.Instance.SetVisible(true, true, false, false, false);
        base.Show();

        panelBody.SetActive(true);
        panelCounter.SetActive(false);

        timeLeft = 4;
        counterLabel.text = timeLeft.ToString();

        nextDailyMissionTimer.text = "";

        if (MSingleton<DailyChallengeManager>.Instance.isAvailable) {
            // Daily mission
            dailyMissionEnabledObject.SetActive(true);
            dailyMissionDisabledObject.SetActive(false);
            // Collected letters are created first and uncollected ones after, in string order,
            // with Init's flag telling them apart.
            foreach (char c in Fasade.Instance.sesionStats._lettersCollected)
            {
                GameObject go = Instantiate(letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init(true, c.ToString());
                createdLetters.Add(go);
            }
            foreach (char c in Fasade.Instance.sesionStats._lettersToCollect)
            {
                GameObject go = Instantiate(letterPrefab, letterContainer);
                go.GetComponent<UiPausePanel_CollectableLetter>().Init(false, c.ToString());
                createdLetters.Add(go);
            }
        } else
        {
            // Countdown to the next daily mission
            dailyMissionEnabledObject.SetActive(false);
            dailyMissionDisabledObject.SetActive(true);
            MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated += UpdateDailyBonusCounter;
            MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady += OnDailyMissionReady;
        }
        

        //Missions
        MissionSet set = MSingleton<MissionManager>.Instance.GetCurrentMissionSet();
        MissionStatus status = MSingleton<MissionManager>.Instance.GetCurrentMissionStatus();

        bool isAnyMission = (set != null && status != null);
        missionContainer.SetActive(isAnyMission);
        noMissionContainer.SetActive(!isAnyMission);

        if (isAnyMission)
        {
            // Assumes each mission set has at least three missions and amounts and that three
            // items are wired in achievementItems.
            for (int i = 0; i < 3; i++)
            {
                achievementItems[i].Init(set.Missions[i], status.amounts[i]);
            }
        }
    }

    public override void Hide() {

        preLevelBoostPanel.SetVisible(true);
        foreach (GameObject o in createdLetters)
        {
            Destroy(o);
        }
        createdLetters.Clear();

        MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady -= OnDailyMissionReady;
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;

        base.Hide();
    }

    public override void HideImmediately()
    {
        preLevelBoostPanel.SetVisible(true);
        foreach (GameObject o in createdLetters)
        {
            Destroy(o);
        }
        createdLetters.Clear();

        MSingleton<DailyBonusCounter>.Instance.onDailyBonusReady -= OnDailyMissionReady;
        MSingleton<DailyBonusCounter>.Instance.onDailyBonusTimeUpdated -= UpdateDailyBonusCounter;

        base.HideImmediately();
    }

    /// <summary>
    /// E.g. 1 h 5 min 9 s shows as "01:05:09".
    /// </summary>
    void UpdateDailyBonusCounter(System.TimeSpan t) {
        nextDailyMissionTimer.text = $"{t.Hours:00}:{t.Minutes:00}:{t.Seconds:00}";
    }

    void OnDailyMissionReady() {
        // Only hides the countdown; the mission letters are not built until the next Show.
        dailyMissionDisabledObject.SetActive(false);
    }

    // UI events.

    public void OnButtonResumeGame()
    {
        if (disableMainCamera)
        {
            mainCamera.enabled = true;
        }

        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        MSingleton<UiTopBar>.Instance.SetVisible(false, false, false, false, false);

        // The menu body is swapped for the countdown; the UI background and top bar are cleared
        // first so the game is visible during it.
        panelBody.SetActive(false);
        panelCounter.SetActive(true);
        StartCoroutine("CounterCorutine");
    }

    IEnumerator CounterCorutine()
    {
        // Starting from 4 the label reads 3, 2, 1, 0 in half-second steps, about 2 s in total;
        // realtime waits keep counting even when time scale is zero.
        while (timeLeft > 0)
        {
            MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PauseCounter);
            timeLeft--;
            counterLabel.text = timeLeft.ToString();
            yield return new WaitForSecondsRealtime(0.5f);
        }
        MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.Shoot);
        CancelInvoke("Counter");
        Fasade.Instance.gamePlayManager.ResumeGame();
    }

    public void OnButtonGoToMenu()
    {
        preLevelBoostPanel.SetVisible(true);
        MSingleton<UiTopBar>.Instance.SetUiBackground(false);
        Fasade.Instance.gamePlayManager.LoadMainScreen();
    }
}
