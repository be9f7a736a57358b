/*
 * Announces a finished tournament week. Init writes the localized week label and fills one entry
 * per winner. Each entry gets a start delay, so the entries appear one after another.
 */
using Facebook.Unity;
using GameSparks.Core;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentResultPopup : BasePopup
{
    private TournamentResultPopupData _data;
    public Text weekLabel;

    public List<TournamentResultEntry> entries = new List<TournamentResultEntry>();

    public override void Init<T>(T initData, PopupManager popupManager)
    {
        base.Init(initData, popupManager);
        _data = initData as TournamentResultPopupData;

        this.weekLabel.text = String.Format(Language.Get("__RESULTS_WEEK"), _data.weekID);
        var startDelay = 0.35f;
        // Walks from the last winner to the first, so the last gets the shortest delay. With 3
        // winners: index 2 gets 0.35 s, index 1 gets 0.65 s, index 0 gets 0.95 s. entries needs at
        // least as many items as winners. Extra entries are left untouched.
        for (var i = _data.winners.Count - 1; i > -1; i--)
        {
            entries[i].gameObject.SetActive(true);
            entries[i].Init(_data.winners[i], startDelay);
            startDelay += 0.3f;
        }
    }

    public void OnButtonClose()
    {
        HidePopup();
    }
}

public class TournamentResultPopupData
{
    public int weekID;
    /// <summary>
    /// The default empty list is replaced by the constructor's argument.
    /// </summary>
    public List<LeaderboardEntry> winners = new List<LeaderboardEntry>();
    public TournamentResultPopupData(int weekID, List<LeaderboardEntry> winners)
    {
        this.weekID = weekID;
        this.winners = winners;
    }
}
