// The game scene's wiring for social (J30-J34): its panels and popups, in their plainest working form.
using System.Collections.Generic;
using PribeNex;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static class SocialUi
    {
        public static void Wire(UI_Panel_Leaderboards leaderboards, UI_Panel_Contest contest)
        {
        }

        public static void AddPopups(List<BasePopup> list)
        {
            list.Add(Popups.Popup<FacebookConnectPopup>(PopupType.FacebookConnect));
            list.Add(Popups.Popup<TournamentPrizesPopup>(PopupType.TournamentPrizes));
            list.Add(Popups.Popup<TournamentResultPopup>(PopupType.TournamentResult, p =>
            {
                for (int i = 0; i < 3; i++)
                {
                    GameObject entry = Build.Node("entry" + (i + 1), p.transform);
                    entry.SetActive(false);
                    p.entries.Add(entry.AddComponent<TournamentResultEntry>());
                }
            }));
            list.Add(Popups.Popup<MessagePopup_NewHighscore>(PopupType.Msg_NewHighscore));
        }
    }
}
