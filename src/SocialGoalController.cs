/*
 * Shows the player's progress toward score goals during a run. Initialize loads the goals, sorts
 * them by ascending score and shows the lowest one. PushScore updates the remaining distance or
 * moves to the next goal, and StopAndHide closes the bar when the goals run out or none exist.
 * Initialize uses the panel found in Start, so it must run after Start.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SocialGoalController : MonoBehaviour
{
    private bool _isEnabled;

    private UI_Panel_InGame _inGamePanel;

    private List<SocialGoal> _currentSocialGoals = new List<SocialGoal>();
    private int _currentGoalID = -1;

    private void Start()
    {
        this._inGamePanel = MSingleton<Fasade>.Instance.uiManager.GetPanel<UI_Panel_InGame>(UIGamePlayPanel.InGame);
    }

    public void Initialize()
    {
        this._currentSocialGoals = GameData.Instance.GetGoals();

        if (this._currentSocialGoals == null || this._currentSocialGoals.Count == 0)
        {
            this.StopAndHide();
            return;
        }

        this._currentSocialGoals = this._currentSocialGoals.OrderBy(o => o.score).ToList();

        this._currentGoalID = 0;
        this._inGamePanel.InittializeSocialGoalPanel(this._currentSocialGoals[this._currentGoalID]);

        this._isEnabled = true;
    }

    private void SetNextGoal()
    {
        if (this._currentGoalID < this._currentSocialGoals.Count - 1)
        {
            this._currentGoalID++;
            this._inGamePanel.ShowNewGoal(this._currentSocialGoals[this._currentGoalID]);
        }
        else
        {
            this.StopAndHide();
        }
    }

    public void PushScore(long score)
    {
        if (!this._isEnabled)
        {
            return;
        }

        // With a goal of 500 and a score of 420 the label shows 80. At 500 or more the next goal
        // is shown, one goal per push even if the score passes several.
        long dif = this._currentSocialGoals[this._currentGoalID].score - score;
        if (dif <= 0)
        {
            this.SetNextGoal();
            return;
        }

        this._inGamePanel.UpdateSocialGoalLabel(dif);
    }

    public void StopAndHide()
    {
        this._isEnabled = false;

        if (this._inGamePanel)
        {
            this._inGamePanel.CloseSocialGoalBar();
        }
    }
}
