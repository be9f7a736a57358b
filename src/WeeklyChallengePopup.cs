/*
 * Lists the weekly challenge levels with the time remaining. Init subscribes to the tournament
 * timer and fills one row per reward from the current challenge status. Rows before currentLevel
 * show as completed, the current row is highlighted with live progress, and later rows show zero
 * progress. OnDestroy removes the timer subscription.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeeklyChallengePopup : BasePopup
{
    public Text timer;
    public List<WeeklyChallengeLevelUI> lvls = new List<WeeklyChallengeLevelUI>();

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);

        TournamentController.Instance.onTournamentTimerUpdated += UpdateTimer;
        // Placeholder text until the first timer update arrives.
        timer.text = "00:00:00";

        var currentStats = WeeklyChallengeManager.Instance.currentChallengeStatus;

        // lvls must hold at least as many rows as there are rewards, or indexing throws.
        for (int i = 0; i < currentStats.challenge.rewards.Count; ++i)
        {
            var reward = currentStats.challenge.rewards[i];
            // Example with three rewards and currentLevel 1: row 1 shows completed with goal/goal,
            // row 2 shows lolipops/goal highlighted, row 3 shows 0/goal. Displayed level numbers
            // start at 1.
            if (i < currentStats.currentLevel)
                lvls[i].Init(i + 1, Language.Get("__COMPLETED"), String.Format("{0}/{0}", reward.goal), GameData.Instance.GetIcon("_DONE"));
            else if (i == currentStats.currentLevel)
                lvls[i].Init(i + 1, String.Format(Language.Get("__PRIZE" + reward.prizeShortCode), reward.prizeAmount), string.Format("{0}/{1}", currentStats.lolipops, reward.goal), GameData.Instance.GetIcon(reward.prizeShortCode), true);
            else
                lvls[i].Init(i + 1, String.Format(Language.Get("__PRIZE" + reward.prizeShortCode), reward.prizeAmount), string.Format("0/{0}", reward.goal), GameData.Instance.GetIcon(reward.prizeShortCode));
        }
    }

    void UpdateTimer(TimeSpan t)
    {
        // Exactly one day uses the singular text and more days the plural. Under a day shows
        // hh:mm:ss, e.g. 5 h 3 min 9 s gives "05:03:09".
        if (t.Days == 1)
            timer.text = String.Format(Language.Get("__DAY"), t.Days);
        else if (t.Days > 1)
            timer.text = String.Format(Language.Get("__DAYS"), t.Days);
        else
            timer.text = String.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
    }

    public override void OnShowed()
    {
        base.OnShowed();
    }

    void OnDestroy()
    {
        TournamentController.Instance.onTournamentTimerUpdated -= UpdateTimer;
    }

    public void OnButtonClose()
    {
        HidePopup();
    }
}

public class WeeklyChallengePopupData
{
}
